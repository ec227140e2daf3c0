/*
 * Default TCP port for sending raw ZPL to a Zebra printer over the network.
 */
namespace belviTor.Mobile.Shared.Features.Common.Constants
{
    public static class Zebra
    {
        public const int DEFAULT_ZPL_TCP_PORT = 9100;
    }
}
