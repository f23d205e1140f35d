/*
 * Settings section: only the inherited key-value property dictionary, nothing more.
 */
using LocalStorage.StorageMembers.BaseMember;

namespace LocalStorage.StorageMembers
{
    public class Settings : BaseStorageMember
    {
    }
}
