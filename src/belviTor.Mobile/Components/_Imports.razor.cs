/*
 * Declares an Execute method whose body is empty, so it does nothing.
 */
using Microsoft.AspNetCore.Components;

namespace belviTor.Mobile.Components
{
    public class _Imports
    {
        protected void Execute()
        {
        }
    }
}
