// Stand-in for Plugin.Permissions.Abstractions: the permissions interface and its enums.
using System.Threading.Tasks;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Unknown,
        Camera,
        Photos,
        Storage
    }

    public enum PermissionStatus
    {
        Denied,
        Disabled,
        Granted,
        Restricted,
        Unknown
    }

    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync<T>() where T : BasePermission, new();

        Task<PermissionStatus> RequestPermissionAsync<T>() where T : BasePermission, new();

        Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission);
    }

    /// <summary>One permission; nothing here asks the user, so it is granted.</summary>
    public abstract class BasePermission
    {
        protected BasePermission(Permission permission)
        {
            Permission = permission;
        }

        public Permission Permission { get; }

        public virtual Task<PermissionStatus> CheckPermissionStatusAsync() => Task.FromResult(PermissionStatus.Granted);

        /// <summary>
        /// No dialog is shown; the real plugin prompts the user, who may deny.
        /// </summary>
        public virtual Task<PermissionStatus> RequestPermissionAsync() => Task.FromResult(PermissionStatus.Granted);
    }
}
