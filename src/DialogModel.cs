/*
 * Holds a Xamarin.Forms layout together with an action to run; it has no behavior.
 */
using System;
using Xamarin.Forms;

namespace CyvoBex
{
    public class DialogModel
    {
        public Layout Layout
        {
            get;
            set;
        }

        public Action Callback
        {
            get;
            set;
        }
    }
}
