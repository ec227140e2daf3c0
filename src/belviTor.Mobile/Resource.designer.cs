using _Microsoft.Android.Resource.Designer;

namespace belviTor.Mobile
{
    public class Resource : ResourceConstant
    {
    }
}
