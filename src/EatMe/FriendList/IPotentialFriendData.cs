/*
 * Read-only data about a possible friend: id, display name and activity.
 */
using BranoVex.Util;
using Calleza.Enums;
    
namespace EatMe.FriendList
{
    
    public interface IPotentialFriendData
    {
        long Id { get; }
        string DisplayName { get; }
        FriendActivity Activity { get; }
    }
}
