/*
 * Tracks which field a list is sorted by and in which direction, and raises SortChanged whenever
 * that choice changes. CurrentField and IsIncrement notify through RaisePropertyChanged so bound
 * views refresh, and SortImageName turns the pair into an icon file name for each column header.
 * The bound command and direct callers both go through Change, which reverses the direction when
 * the same field is picked again and resets to ascending for a new field.
 */
using System;
using System.Collections.Generic;
using CyvoBex.Models;
using Xamarin.Forms;

namespace CyvoBex.Commons
{
    public class DataSorting : ModelBase
    {
        //ソートしたフィールド
        public String _CurrentField;
        //increment ⇒_IsIncrement TRUE
        //decrement ⇒_IsIncrement FALSE
        public bool _IsIncrement;

        /// <summary>
        /// Created on the first read of ChangeSortCommand and reused for every later read.
        /// </summary>
        private Command _ChangeSortCommand;
        private List<string> _FieldList;

        public string CurrentField
        {
            get
            {
                return this._CurrentField;
            }
            set
            {
                this._CurrentField = value;
                this.RaisePropertyChanged("CurrentField");
            }
        }

        public bool IsIncrement
        {
            get
            {
                return this._IsIncrement;
            }
            set
            {
                this._IsIncrement = value;
                this.RaisePropertyChanged("IsIncrement");
            }
        }

        /// <summary>
        /// Example: with CurrentField "Name" and IsIncrement false, "Name" gives the descending
        /// icon and any other field name gives the neutral icon.
        /// </summary>
        public string SortImageName(string fieldName)
        {
            if (fieldName == this.CurrentField)
            {
                if (this.IsIncrement)
                {
                    return "sort_asc_button.png";
                }
                else
                {
                    return "sort_desc_button.png";
                }

            }
            else
            {
                return "sort_none_button.png";
            }
        }

        public Command ChangeSortCommand
        {
            get
            {
                if (this._ChangeSortCommand == null)
                {
                    // The command parameter is cast to string, so a CommandParameter of another
                    // type throws InvalidCastException when the command runs.
                    _ChangeSortCommand = new Command((param) =>
                    {
                        this.Change((string)param);
                    });
                }
                return this._ChangeSortCommand;
            }
        }
        public DataSorting(string defaultSortingField, List<string> fieldList)
        {
            this.CurrentField = defaultSortingField;
            // Every new instance starts ascending on the default field.
            this.IsIncrement = true;
            this._FieldList = fieldList;
        }

        public event Action SortChanged;

        /// <summary>
        /// Example: sorted ascending on "Date", Change("Date") switches to descending, and a later
        /// Change("Name") moves to "Name" ascending. SortChanged handlers run only after both
        /// properties are set.
        /// </summary>
        public void Change(String fieldName)
        {
            if (this.CurrentField == fieldName)
            {
                //状態反転
                this.IsIncrement = !this.IsIncrement;
            }
            else
            {
                this.CurrentField = fieldName;
                this.IsIncrement = true;
            }

            if (this.SortChanged != null)
            {
                this.SortChanged();
            }
        }
    }
}
