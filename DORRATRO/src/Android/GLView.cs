/*
 * Hosts the game on an OpenTK Android GL surface and connects it to the platform. OnLoad loads
 * textures, sounds and saved player data, creates the single static GameAndroid and starts the
 * render loop. Each drawn frame calls Save, which writes player data to shared preferences only
 * when the player's Version has changed. Purchase requests raised by the game go through the Play
 * billing service behind a progress dialog, and UpdateProgress(false) passes the final owned state
 * to the game's callback. Pause and Resume detach and reattach that purchase handler and reapply
 * the sound settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.App;

using play.billing.v3;

using DORRATRO.BusinessLogic;

using RunMobile.Utility;
using RunMobile.OpenGL;
using OpenTK.Graphics;
using OpenTK.Platform.Android;
using Java.Util.Concurrent.Atomic;

namespace DORRATRO.Android
{
    class GLView : AndroidGameView, IPlayListener
    {

        /// <summary>
        /// Static, so the game and its player state outlive a recreated view; OnLoad builds it only
        /// while it is still null.
        /// </summary>
        private static GameAndroid m_game;

        /// <summary>
        /// Player Version at the last load or save; Save compares it with the current Version to
        /// skip writes when nothing changed.
        /// </summary>
        private int m_playerVersion;

        private BillingService m_service;

        /// <summary>
        /// Post-incremented for every billing request sent, so the first request uses 1, the next
        /// 2, and so on.
        /// </summary>
        private int m_requestId = 1;

        private string m_sig = "YOUR_GOOGLE_PLAY_LICENSE_KEY";

        /// <summary>
        /// Raised when a purchase or restore starts and lowered by UpdateProgress(false) when it
        /// ends.
        /// </summary>
        private AtomicBoolean m_purchaseLock = new AtomicBoolean(false);
        /// <summary>
        /// Id whose "volatile_purchase_" flag UpdateProgress reports to m_purchaseCallback; the
        /// restore flow sets it to "restore".
        /// </summary>
        private string m_purchaseId;

        private Action<bool> m_purchaseCallback;

        private ProgressDialog m_progressDialog;

        public GLView(Context context)
            : base(context)
        {
            AutoSetContextOnRenderFrame = true;
        }

        public void Connected()
        {
            Console.WriteLine("Connected to billing service");
        }

        public void Disconnected()
        {
            Console.WriteLine("Disconnected from billing service");
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            TextureManager.Init("assets");
            GameSound.Init(Context, "sound");

            Task<bool> connectTask;

            try {
                // The billing setup is wrapped so that a failure only logs; loading sounds and the
                // game continues. After a successful connect, an owned-items query is sent.
                play.billing.v3.Security.ExpectSignature = true;
                m_service = new BillingService((Activity)Context, this, m_sig);
                connectTask = m_service.Connect();
                connectTask.ContinueWith((t) => {
                    if (t.Result) {
                        m_service.SendRequest(
                            new GetPurchases("inapp", m_requestId++)
                        );
                    }
                });
            }
            catch (Exception ex) {
                Console.Error.WriteLine("Failed to connect to billing:" + ex);
            }

            // Every public static int field of Resource.Raw is taken as a sound id and registered
            // with GameSound under the field's name, so a new raw file needs no code change here.
            Type rawType = typeof(Resource.Raw);
            var fields = rawType.GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
            foreach (var field in fields) {
                if (field.FieldType == typeof(int)) {
                    var id = (int)field.GetValue(null);
                    GameSound.LoadFile(id, field.Name);
                }
            }

            if (m_game == null) {
                var player = new PlayerBase();
                // Falls back to "en" if the localized lang string cannot be read.
                var systemLang = "en";
                try {
                    systemLang = Resources.GetString(Resource.String.lang);
                }
                catch (Exception ex) {
                    Console.Error.Write(ex);
                }
                // Diagonal in inches, rounded to one decimal. For example, 1280x720 pixels at 320
                // dpi gives 4² + 2.25² = 21.06, √ ≈ 4.59, and Round(45.9)/10 = 4.6, which counts
                // as a small screen (≤ 5).
                var x = Math.Pow((Resources.DisplayMetrics.WidthPixels / Resources.DisplayMetrics.Xdpi), 2);
                var y = Math.Pow((Resources.DisplayMetrics.HeightPixels / Resources.DisplayMetrics.Ydpi), 2);
                var size = Math.Sqrt(x + y);
                size = Math.Round(size*10) / 10;

                player.Data["system_lang"] = systemLang;
                player.Data["system_purchases"] = true;
                player.Data["system_restore"] = true;
                player.Data["system_exit"] = false;
                player.Data["system_small_screen"] = size <= 5;

                // Sound and music default to on only when the player has no saved value for sound.
                if (!player.Data.ContainsKey("volatile_sound")) {
                    player.Data["volatile_sound"] = true;
                    player.Data["volatile_music"] = true;
                }

                Console.WriteLine("Detected screen size {0} inches", size);

                m_game = new GameAndroid(player);
                // DoLoad overlays the stored preferences on these defaults. Save never writes
                // "system_" keys, so the values set above remain after the overlay.
                DoLoad(player);
                DoResume();
                // Pause removes this handler and Resume adds it back, so every add must stay
                // paired with a remove.
                m_game.OnPurchase += HandleOnPurchase;
            }

            // Runs for every view instance, even when the static game already existed.
            Run();
            RequestFocus();
            FocusableInTouchMode = true;
        }

        public bool HandleActivityResult(int requestCode, int resultCode, Intent data)
        {
            // Returns true when the billing service handled the result; MainActivity passes it to
            // the base activity otherwise.
            return m_service.HandleActivityResult(requestCode, resultCode, data);
        }

        protected override void OnContextLost(EventArgs e)
        {
            // Textures are tied to the lost GL context, so they are unbound before the base class
            // handles the loss.
            TextureManager.Unbind();

            base.OnContextLost(e);
        }
        
        /// <summary>
        /// The game calls this with an item id and a callback. Depending on the id it reconnects,
        /// restores purchases, answers at once for an item already owned, or starts a buy. Any
        /// exception shows a toast and reports false.
        /// </summary>
        private void HandleOnPurchase(string id, Action<bool> callback)
        {
            try {
                // When disconnected, it reconnects, then retries the whole method on the UI
                // thread, or shows a toast if still not connected.
                if (!m_service.Connected) {
                    Task<bool> connectTask = m_service.Connect();
                    connectTask.ContinueWith((t) => {

                        ((MainActivity)Context).RunOnUiThread(() => {
                            if (m_service.Connected) {
                                HandleOnPurchase(id, callback);
                            }
                            else {
                                Toast.MakeText(Context, "Could not connect to Google Play", ToastLength.Long).Show();
                            }
                        });

                    });
                    return;
                }

                // Restore re-marks every owned SKU. The id is the part after the last dot, so
                // "pkg.name.hints" becomes "hints".
                if (id == "restore") {
                    m_purchaseId = id;
                    m_purchaseCallback = callback;
                    m_purchaseLock.Set(true);
                    UpdateProgress(true);
                    m_service.SendRequest(
                      new GetPurchases("inapp", m_requestId++)
                    ).ContinueWith((t) => {

                      ((MainActivity)Context).RunOnUiThread(() => {
                        if (t.Result.Success) {
                          foreach (var i in t.Result.PurchasedItems) {
                              HandlePurchase(i.Sku, i.Sku.Substring(i.Sku.LastIndexOf(".")+1), true, string.Empty, 0);
                          }
                          UpdateProgress(false);
                        }
                        else {
                          // A failed query goes through HandlePurchase with the "restore" id, so
                          // the error toast and dialog cleanup run the usual way.
                          HandlePurchase("restore", "restore", false, t.Result.Message, t.Result.ResponseCode);
                        }
                      });

                    });
                    return;
                }

                // An item already flagged as owned is confirmed with true, and no dialog or
                // request is started.
                if (m_game.Player.Data.ContainsKey("volatile_purchase_" + id) && (bool)m_game.Player.Data["volatile_purchase_" + id]) {
                    if (callback != null) {
                        callback(true);
                    }
                    return;
                }

                m_purchaseId = id;
                m_purchaseCallback = callback;
                m_purchaseLock.Set(true);
                
                UpdateProgress(true);

                // The store SKU is the package name plus "." plus the game's id.
                SendBuyRequest(Context.PackageName + "." + id, id);
            }
            catch (Exception) {
                Toast.MakeText(Context, "Operation can not be completed at the moment", ToastLength.Long).Show();
                if (callback != null) {
                    callback(false);
                }
            }
        }

        private void SendBuyRequest(string sku, string id)
        {
            // The billing result arrives on a worker task, so it is moved to the UI thread before
            // toasts and dialogs are touched.
            m_service.SendRequest(new Buy(sku, m_requestId++, "inapp", string.Empty)).ContinueWith((t) => {
              ((MainActivity)Context).RunOnUiThread(() => {
                HandlePurchase(sku, id, t.Result.Success, t.Result.Message, t.Result.ResponseCode);
              });
            });
        }

        /// <summary>
        /// true shows a cancellable wait dialog. false closes it, calls any pending callback with
        /// whether "volatile_purchase_&lt;m_purchaseId&gt;" is true, then clears the purchase
        /// state.
        /// </summary>
        private void UpdateProgress(bool loading)
        {
            if (loading) {
                m_progressDialog = new ProgressDialog(Context);
                m_progressDialog.SetTitle("Please wait.");
                // Cancel only closes the dialog and reports the current owned state; the billing
                // request already sent is not withdrawn.
                m_progressDialog.SetButton("Cancel", (c, e) => {
                    UpdateProgress(false);
                });
                m_progressDialog.Show();
            }
            else {
                if (m_progressDialog != null) {
                    m_progressDialog.Dismiss();
                    m_progressDialog.Dispose();
                    m_progressDialog = null;
                }
                if (m_purchaseCallback != null) {
                    m_purchaseCallback(m_game.Player.Data.ContainsKey("volatile_purchase_" + m_purchaseId) && (bool)m_game.Player.Data["volatile_purchase_" + m_purchaseId]);
                    m_purchaseCallback = null;
                }
                m_purchaseId = null;
                m_purchaseLock.Set(false);
            }
        }

        private void HandlePurchase(string sku, string id, bool success, string error, int code)
        {
            // ITEM_ALREADY_OWNED counts as success, so an item bought before still gets its flag.
            if (!success && code != BillingService.BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED) {

                Toast.MakeText(Context, "Purchase failure. Error: " + error, ToastLength.Long).Show();
                Console.WriteLine("Purchase failure. Error: " + error);
                
            }
            else {
                Toast.MakeText(Context, "Purchase complete.", ToastLength.Long).Show();
                Console.WriteLine("Purchase complete. Item: " + id);
                m_game.Player.Data["volatile_purchase_" + id] = true;
                // The flag change raises the player version, so Save persists it.
                Save();
            }

            UpdateProgress(false);
        }

        private void SurfaceChanged()
        {
            int width = Resources.DisplayMetrics.WidthPixels;
            int height = Resources.DisplayMetrics.HeightPixels;
            // The larger screen dimension is passed first, so 720x1280 metrics become
            // GL.Init(1280, 720), matching the landscape-only activity.
            GL.Init(Math.Max(width, height), Math.Min(width, height));
        }

        protected override void CreateFrameBuffer()
        {
            try {
                Console.WriteLine("Loading with default settings");

                // First try 16-bit colour with one extra setting. If that throws, a configuration
                // of all zeros is tried. If both fail, loading stops with an exception.
                GraphicsMode = new AndroidGraphicsMode(new ColorFormat(16), 0, 0, 0, 1, false);

                base.CreateFrameBuffer();

                SurfaceChanged();

                return;
            }
            catch (Exception ex) {
                Console.Error.WriteLine("{0}", ex);
            }

            // It failed, so try a lower spec configuration...
            try {
                Console.WriteLine("Loading with custom Android settings (low mode)");

                // low mode
                GraphicsMode = new AndroidGraphicsMode(new ColorFormat(0), 0, 0, 0, 0, false);

                // if you don't call this, the context won't be created
                base.CreateFrameBuffer();

                SurfaceChanged();

                return;
            }
            catch (Exception ex) {
                Console.Error.WriteLine("Exception creating frame buffer: " + ex);
            }
            throw new Exception("Can't load egl, aborting");
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            // Coordinates are truncated to ints. The pressed flag is true on Down, the released
            // flag on Up or Cancel, and Move events have both false.
            m_game.OnTouch((int)e.GetX(), (int)e.GetY(), e.Action == MotionEventActions.Down, e.Action == MotionEventActions.Cancel || e.Action == MotionEventActions.Up, 0);

            return true;
        }

        public override bool OnKeyDown([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            // Menu maps to 1, Back to 2 and every other key to 0. Keys the game does not consume
            // fall through to the base view.
            int key = 0;
            if (keyCode == Keycode.Menu) {
                key = 1;
            }
            else if (keyCode == Keycode.Back) {
                key = 2;
            }

            if (m_game.OnKey(key, false)) {
                return true;
            }

            return base.OnKeyDown(keyCode, e);
        }

        public override void Pause()
        {
            // Sounds are released even if no game exists yet.
            GameSound.Clean();
            if (m_game != null) {
                DoPause();
                m_game.OnPurchase -= HandleOnPurchase;
            }
            base.Pause();
        }

        public override void Resume()
        {
            base.Resume();
            if (m_game != null) {
                DoResume();
                // Sound settings are re-read from preferences before the purchase handler is
                // attached again.
                m_game.OnPurchase += HandleOnPurchase;
            }
        }

        private void DoLoad(PlayerBase player)
        {
            Console.WriteLine("Loading player data");

            // Every stored preference is copied into Data as is. The ';'-separated "items" string
            // is then split, skipping empty parts, and each name is added to the inventory.
            ISharedPreferences pref = Context.GetSharedPreferences(Context.PackageName + "_preferences", FileCreationMode.Private);
            var all = pref.All;
            Console.WriteLine("Got {0} items", all.Count);
            foreach (var entry in all) {
                player.Data[entry.Key] = entry.Value;
            }

            if (all.ContainsKey("items")) {
                var items = all["items"].ToString().Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var item in items) {
                    player.AddItem(item, -1, -1);
                }
            }
            
            // Recording the version after loading keeps the load itself from counting as a change
            // to save.
            m_playerVersion = player.Version;
        }

        public void Save()
        {
            // An empty Data map or an unchanged version leaves preferences untouched, so calling
            // this on every frame costs little.
            if (m_game == null || m_game.Player.Data.Count <= 0) {
                return;
            }

            if (m_playerVersion == m_game.Player.Version) { // No change
                return;
            }

            Console.WriteLine("Saving player data, old version {0}, new version {1}", m_playerVersion, m_game.Player.Version);

            // These two keys are one-shot requests: they are removed before writing, so they are
            // never stored, and they are acted on only after the commit.
            var openFacebook = m_game.Player.Data.ContainsKey("goto_facebook");
            if (openFacebook) {
                m_game.Player.Data.Remove("goto_facebook");
            }
            var doExit = m_game.Player.Data.ContainsKey("exit");
            if (doExit) {
                m_game.Player.Data.Remove("exit");
            }

            m_playerVersion = m_game.Player.Version;
            StringBuilder items = new StringBuilder();
            foreach (var item in m_game.Player.Items) {
                items.Append(item);
                items.Append(';');
            }
            // The current item is kept even when it is not in Items. For example, Items {a, b}
            // with current c is written as "a;b;c;".
            if (!string.IsNullOrEmpty(m_game.Player.CurrentItem) && !m_game.Player.Items.Contains(m_game.Player.CurrentItem)) {
                items.Append(m_game.Player.CurrentItem);
                items.Append(';');
            }
            m_game.Player.Data["items"] = items.ToString();

            ISharedPreferences pref = Context.GetSharedPreferences(Context.PackageName + "_preferences", FileCreationMode.Private);
            ISharedPreferencesEditor editor = pref.Edit();
            // "system_" keys are not stored. Ints and bools keep their type, and any other value
            // is stored as its ToString() text.
            foreach (var entry in m_game.Player.Data) {
                if (entry.Key.StartsWith("system_")) {
                    continue;
                }
                if (entry.Value.GetType() == typeof(int)) {
                    editor.PutInt(entry.Key, (int)entry.Value);
                }
                else if (entry.Value.GetType() == typeof(bool)) {
                    editor.PutBoolean(entry.Key, (bool)entry.Value);
                }
                else {
                    editor.PutString(entry.Key, entry.Value.ToString());
                }
            }
            // Stored keys that no longer exist in Data are removed, so the preferences mirror
            // Data.
            foreach (var entry in pref.All) {
                if (!m_game.Player.Data.ContainsKey(entry.Key)) {
                    editor.Remove(entry.Key);
                }
            }
            editor.Commit();

            // Finishing the activity or opening the external page happens only after the commit.
            if (doExit) {
                ((MainActivity)Context).Finish();
            }

            if (openFacebook) {
                var uri = "https://social.example/gamepage";
                Intent intent = new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(uri));
                Context.StartActivity(Intent.CreateChooser(intent, "View external page"));
            }

        }

        public void DoPause()
        {
        }

        public void DoResume()
        {
            ISharedPreferences pref = Context.GetSharedPreferences(Context.PackageName + "_preferences", FileCreationMode.Private);
            // Reads from preferences, not from Data, so only saved settings apply; a missing key
            // means enabled.
            bool soundEnabled = pref.GetBoolean("volatile_sound", true);
            bool musicEnabled = pref.GetBoolean("volatile_music", true);
            
            GameSound.SoundVolume = 0.25f;
            GameSound.MusicVolume = 0.75f;
            
            GameSound.MusicEnabled = musicEnabled;
            GameSound.SoundEnabled = soundEnabled;
            if (musicEnabled && m_game != null) {
                // Asks the game to continue its music after a resume.
                m_game.Player.Data["continue_music"] = true;
            }
        }

        protected override void OnRenderFrame(OpenTK.FrameEventArgs e)
        {
            base.OnRenderFrame(e);

            if (m_game == null) {
                return;
            }

            GL gl = GL.Instance;
            gl.ClearColor();
            gl.glClear(GL.GL_COLOR_BUFFER_BIT | GL.GL_DEPTH_BUFFER_BIT);

            // Save and SwapBuffers run only when OnDraw reports that it drew a frame.
            if (m_game.OnDraw(this)) {
                Save();
                SwapBuffers();
            }
        }
    }
}
