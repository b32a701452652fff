// Stand-in for Xamarin.Essentials.Permissions: nothing here asks the user, so every permission is granted.
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum PermissionStatus
    {
        Unknown,
        Denied,
        Disabled,
        Granted,
        Restricted
    }

    public static class Permissions
    {
        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new() =>
            new TPermission().CheckStatusAsync();

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new() =>
            new TPermission().RequestAsync();

        public static bool ShouldShowRationale<TPermission>() where TPermission : BasePermission, new() =>
            new TPermission().ShouldShowRationale();

        public abstract class BasePermission
        {
            public virtual Task<PermissionStatus> CheckStatusAsync() => Task.FromResult(PermissionStatus.Granted);

            public virtual Task<PermissionStatus> RequestAsync() => Task.FromResult(PermissionStatus.Granted);

            /// <summary>A granted permission needs no rationale.</summary>
            public virtual bool ShouldShowRationale() => false;
        }

        /// <summary>
        /// Xamarin.Essentials defines many more permission classes, such as Camera and StorageRead;
        /// only this one exists here.
        /// </summary>
        public class LocationWhenInUse : BasePermission
        {
        }
    }
}
