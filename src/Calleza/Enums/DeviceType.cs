/*
 * CM_MASTER_AUTH sends this as one byte: ANDROID is 0, IOS is 1.
 */
namespace Calleza.Enums
{
    public enum DeviceType
    {
        ANDROID,
        IOS
    }
}
