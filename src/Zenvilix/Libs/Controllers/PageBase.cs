using CyvoBex.Pages.UC;

namespace Zenvilix.Libs.Controllers
{
    /// <summary>
    /// A screen shown by MainPage. MainPage drives its life cycle: OnInit when created, OnAppeared
    /// and OnLoadData (until IsDataLoaded) when shown, OnReloadAfterClosePage when a page above it
    /// closes, OnBack on the back key, OnSleep / OnResume with the app, OnDisposeData when removed.
    /// </summary>
    public class PageBase : UCBase
    {
        public object InputParameter { get; set; }

        public bool IsDataLoaded { get; set; }

        public virtual void OnInit()
        {
        }

        public virtual void OnLoadData()
        {
            IsDataLoaded = true;
        }

        public virtual void OnAppeared()
        {
        }

        public virtual void OnReload()
        {
        }

        public virtual void OnReloadAfterClosePage()
        {
        }

        /// <summary>Returns false to keep the page open on the back key.</summary>
        public virtual bool OnBack()
        {
            return true;
        }

        public virtual void OnSleep()
        {
        }

        public virtual void OnResume()
        {
        }

        public virtual void OnDisposeData()
        {
            IsDataLoaded = false;
        }
    }
}
