// Stand-in for Plugin.Permissions.CrossPermissions and its permission classes: every permission is granted.
using System;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        private static readonly Lazy<IPermissions> current = new Lazy<IPermissions>(() => new GrantingPermissions());

        /// <summary>
        /// True on any platform here, unlike the real plugin, which is false where it has no
        /// implementation.
        /// </summary>
        public static bool IsSupported => true;

        public static IPermissions Current => current.Value;
    }

    internal sealed class GrantingPermissions : IPermissions
    {
        public Task<PermissionStatus> CheckPermissionStatusAsync<T>() where T : BasePermission, new() =>
            new T().CheckPermissionStatusAsync();

        public Task<PermissionStatus> RequestPermissionAsync<T>() where T : BasePermission, new() =>
            new T().RequestPermissionAsync();

        /// <summary>A granted permission needs no rationale.</summary>
        public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission) => Task.FromResult(false);
    }

    public class CameraPermission : BasePermission
    {
        public CameraPermission() : base(Permission.Camera)
        {
        }
    }

    public class PhotosPermission : BasePermission
    {
        public PhotosPermission() : base(Permission.Photos)
        {
        }
    }

    public class StoragePermission : BasePermission
    {
        public StoragePermission() : base(Permission.Storage)
        {
        }
    }
}
