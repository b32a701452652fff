/*
 * Splits a bindable header string at its first carriage return into two lines, centred against
 * each other by padding, and exposes them as TextLabel1 and TextLabel2. IsTwoLabel is mirrored
 * into its negation IsOneLabel. These derived values are plain properties that raise
 * OnPropertyChanged themselves.
 */
using System;
using System.Linq;
using Xamarin.Forms;

namespace CyvoBex.Pages.UC
{
  public partial class HeaderGridLabel : UCBase
  {
    public HeaderGridLabel()
    {
      InitializeComponent();
    }

    #region prop

    public string Text
    {
      get { return (string)GetValue(TextProperty); }
      set { SetValue(TextProperty, value); }
    }
    public static readonly BindableProperty TextProperty =
      BindableProperty.Create("Text", typeof(string), typeof(HeaderGridLabel), "",
      BindingMode.OneWay, null,
      (bindable, oldValue, newValue) =>
      {
        var obj = (HeaderGridLabel)bindable;
        var newText = newValue as string;
        // Null, empty or single-line text leaves both labels unchanged. A "\n" after the "\r" is
        // removed by Trim.
        if(!String.IsNullOrEmpty(newText) && newText.Contains("\r"))
        {
          var t1 = newText.Substring(0, newText.IndexOf("\r")).Trim();
          var t2 = newText.Substring(newText.IndexOf("\r") + 1).Trim();
          var max = Math.Max(t1.Length, t2.Length);
          // Pads the shorter line on both sides toward the longer one's width. For example, "ab"
          // and "wxyz" give max 4, pad1 1 and xl1 3, so TextLabel1 becomes " ab " and TextLabel2
          // stays "wxyz".
          var pad1 = (max - t1.Length) / 2;
          var xl1 = pad1 + t1.Length;
          var pad2 = (max - t2.Length) / 2 + t2.Length;
          obj.TextLabel1 = t1.PadLeft(xl1).PadRight(xl1 + pad1);
          obj.TextLabel2 = t2.PadLeft(pad2).PadRight(max);
        }
      }
      );

    public bool IsTwoLabel
    {
      get { return (bool)GetValue(IsTwoLabelProperty); }
      set { SetValue(IsTwoLabelProperty, value); }
    }
    public static readonly BindableProperty IsTwoLabelProperty =
      BindableProperty.Create("IsTwoLabel", typeof(bool), typeof(HeaderGridLabel), true,
      BindingMode.OneWay, null,
      (bindable, oldValue, newValue) =>
      {
        var obj = (HeaderGridLabel)bindable;
        obj.IsOneLabel = !(bool)newValue;
      }
      );
    /// <summary>
    /// Starts false to agree with IsTwoLabel's default of true, because the changed callback does
    /// not run for the default value.
    /// </summary>
    private bool _IsOneLabel = false;
    public bool IsOneLabel
    {
      get => _IsOneLabel;
      set
      {
        _IsOneLabel = value;
        OnPropertyChanged();
      }
    }
    private string _TextLabel1 = string.Empty;
    public string TextLabel1
    {
      get { return _TextLabel1; }
      set
      {
        _TextLabel1 = value;
        OnPropertyChanged();
      }
    }

    private string _TextLabel2 = string.Empty;
    public string TextLabel2
    {
      get { return _TextLabel2; }
      set
      {
        _TextLabel2 = value;
        OnPropertyChanged();
      }
    }
    #endregion
  }
}
