/*
 * Values run from NOT_AUTHED at 0 to SOMEBODY_LOGGED_IN_ON_ACC at 4.
 */
namespace Calleza.Enums
{
    public enum ConnectionCloseReason
    {
        NOT_AUTHED,
        END_OF_HANDLING,
        ERROR,
        ENCRYPTION_ERROR,
        SOMEBODY_LOGGED_IN_ON_ACC
    }
}
