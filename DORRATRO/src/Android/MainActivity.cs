/*
 * A single-task activity, fixed to sensor landscape, that shows a GLView as its whole content. It
 * forwards activity results to the view's billing handler and passes pause and resume on to the
 * view.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace DORRATRO.Android
{
    /// <summary>
    /// Orientation and keyboard changes are handled without recreating the activity, so the view
    /// and its GL context stay in place.
    /// </summary>
    [Activity(Label = "@string/app_name", HardwareAccelerated = false, MainLauncher = true, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden, ScreenOrientation = ScreenOrientation.SensorLandscape, Theme = "@style/Theme.NoBackground", LaunchMode = LaunchMode.SingleTask)]
    public class MainActivity : Activity
    {
        GLView m_view;
        bool m_adShown;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // RGB565 matches the 16-bit colour format that GLView requests first.
            Window.SetFormat(Format.Rgb565);
            Window.AddFlags(WindowManagerFlags.KeepScreenOn | WindowManagerFlags.Dither);

            m_view = new GLView(this);
            SetContentView(m_view);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (!m_view.HandleActivityResult(requestCode, (int)resultCode, data)) {
                base.OnActivityResult(requestCode, resultCode, data);
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            // Textures are unbound before the view is paused.
            RunMobile.OpenGL.TextureManager.Unbind();
            m_view.Pause();
        }

        protected override void OnResume()
        {
            base.OnResume();
            m_view.Resume();
        }
    }
}
