/*
 * A Xamarin.Forms view that exposes one public event and a public method for other code to raise
 * it. The event only fires when someone calls btnFreeInputListClickedInvoke; the constructor only
 * builds the view.
 */
using
System;
using
System.Collections
.
Generic
;
using
System.Linq
;
using
Zenvilix.Libs.
Commons
;
using
Zenvilix.Libs.
Controllers
;
using
Xamarin.Forms
;
using
Xamarin.Forms.
Xaml
;

namespace
CyvoBex.Pages.UC.Survey
{
    
    public
    partial
    class
    PeriodicInspectionScreenView
    :
    UCBase
    {
        public
        delegate
        void
        btnFreeInputListClickedHandler
        (
        object
        sender
        ,
        EventArgs
        e
        )
        ;

        public
        event
        btnFreeInputListClickedHandler
        btnFreeInputListClicked
        ;

        /// <summary>
        /// Passes sender and e on unchanged to every current handler.
        /// </summary>
        public
        void
        btnFreeInputListClickedInvoke
        (
        object
        sender
        ,
        EventArgs
        e
        )
        {
            // With no subscribers the event is null, and calling it would throw
            // NullReferenceException.
            if
            (null
            !=
            btnFreeInputListClicked
            )
            {
                btnFreeInputListClicked
                (
                sender
                ,
                e
                )
                ;
            }
        }

        public
        PeriodicInspectionScreenView
        (
        )
        {
            // Builds the controls declared in the XAML half of this partial class; members bound
            // to them are unset before this call.
            InitializeComponent
            (
            )
            ;
        }

    }
}
