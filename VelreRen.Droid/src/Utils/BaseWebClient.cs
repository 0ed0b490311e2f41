/*
 * Hides page chrome (headers, footers, banners, breadcrumbs, help links and panels) by injecting
 * JavaScript into a loaded page. ChildWebViewClient, LoginWebViewClient, RashidWebViewClient and
 * WebBrowserWebViewClient call RunScript from OnPageFinished.
 */
using Android.Webkit;

namespace VelreRen.Droid.Utils
{
    public class BaseWebClient: WebViewClient
    {
        public BaseWebClient() : base()
        {

        }

        public void RunScript(WebView view)
        {
            // Each statement is evaluated separately, so if a page lacks one element only that
            // statement fails and the rest still run. The null callback discards the results.
            view.EvaluateJavascript("document.getElementsByClassName('header')[0].style.display = 'none'", null);
            view.EvaluateJavascript("document.getElementsByClassName('footer')[0].style.display = 'none'", null);
            view.EvaluateJavascript("document.querySelector('.mainsection .headerpanel .infopanel').style.display = 'none'", null);
            view.EvaluateJavascript("document.querySelector('.mainsection .headerpanel .metapanel').style.display = 'none'", null);
            view.EvaluateJavascript("document.querySelector('.mainsection .headerpanel .buttonpanel-container').style.display = 'none'", null);
            view.EvaluateJavascript("document.getElementsByClassName('headersection')[0].style.display = 'none'", null);
            view.EvaluateJavascript("document.getElementsByClassName('dialog-columns-openid')[0].style.display = 'none'", null);
            view.EvaluateJavascript("document.getElementsByClassName('top-banner')[0].style.display = 'none'", null);
            view.EvaluateJavascript("document.getElementsByClassName('breadcrumb')[0].style.display = 'none'", null);
            view.EvaluateJavascript("for (let el of document.querySelectorAll('.footer')) el.style.display = 'none'", null);
            view.EvaluateJavascript("for (let el of document.querySelectorAll('.helplink')) el.style.display = 'none'", null);
            // Rather than hiding anything, this sets horizontal overflow on the first main section
            // to "overlay".
            view.EvaluateJavascript("document.getElementsByClassName('mainsection')[0].style.overflowX = 'overlay'", null);
            // Index 2 targets the third matching block; LoginWebViewClient and RashidWebViewClient
            // also hide index 1 after calling this.
            view.EvaluateJavascript("document.getElementsByClassName('block-main-border-fix-responsive-linkedin')[2].style.display = 'none'", null);
        }
    }
}
