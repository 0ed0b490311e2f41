/*
 * Provides two WebView subclasses. CustomWebView passes every touch to the normal WebView
 * handling, after first letting its parents intercept touches again. BindableWebView exposes a
 * Text property: setting it wraps the HTML fragment in a justified body, right-to-left when the
 * app language is RTL, and loads it. It then raises HtmlContentChanged.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Webkit;

using MvvmCross.IoC;
using VelreRen.Core.Manager;

namespace VelreRen.Droid.Utils
{
    public class CustomWebView : WebView
    {
        public CustomWebView(Context context) : base(context)
        {
           
        }

        public CustomWebView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
           
        }

        public CustomWebView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
           
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            // Passing false up the parent chain undoes any earlier request to block interception,
            // so a scrolling parent can still take over gestures that start on this view.
            RequestDisallowInterceptTouchEvent(false);
            return base.OnTouchEvent(e);
        }
    }
    public class BindableWebView : WebView
    {
        private string _text;

        public BindableWebView(Context context, IAttributeSet attrs) : base(context, attrs)
        {

        }

        public string Text
        {
            get { return _text; }
            // A null or empty value returns at once, so _text and the displayed page keep their
            // previous content and no event fires.
            set
            {
                if (string.IsNullOrEmpty(value))
                    return;
                // The language service is resolved on every set, so an RTL switch takes effect the
                // next time Text is assigned.
                var applicationLanguage = MvxIoCProvider.Instance.Resolve<IApplicationLanguage>();
                _text = value;
                string htmlText = "";
                if (applicationLanguage.IsRTL)
                {
                    htmlText = "<html><body dir=\"rtl\"; style=\"text-align:justify;\">";
                    htmlText += _text;
                    htmlText += "</body></html>";
                }
                else
                {
                    htmlText = "<html><body style=\"text-align:justify;\">";
                    htmlText += _text;
                    htmlText += "</body></html>";
                }
                // The wrapper declares UTF-8 in both the MIME type and the encoding argument, so
                // non-ASCII text such as Arabic is decoded correctly.
                LoadData(htmlText, "text/html; charset=utf-8", "utf-8");
                // The event fires right after the load is requested, not when the page has
                // finished rendering.
                UpdatedHtmlContent();
            }
        }
        public event EventHandler HtmlContentChanged;
        private void UpdatedHtmlContent()
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a null invocation.
            var tmp = HtmlContentChanged;
            if (tmp != null)
            {
                tmp(this, EventArgs.Empty);
            }
        }
    }
}
