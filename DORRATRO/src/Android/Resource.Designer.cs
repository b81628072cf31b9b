#pragma warning disable 1591

namespace DORRATRO.Android {
    
    
    /// <summary>Resource de conception automatique</summary>
    /// <remarks>Ce contenu mis à jour automatiquement par l'outil Android Resource Designer</remarks>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
    public class Resource {
        
        static Resource() {
            global::Android.Runtime.ResourceIdManager.UpdateIdValues();
        }
        
        public static void UpdateIdValues() {
        }
        
        public class Attribute {
            
            static Attribute() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Attribute() {
            }
        }
        
        public class Drawable {
            
            // aapt resource value: 0x7f020000
            public const int icon = 2130837504;
            
            static Drawable() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Drawable() {
            }
        }
        
        public class Layout {
            
            // aapt resource value: 0x7f030000
            public const int Main = 2130903040;
            
            static Layout() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Layout() {
            }
        }
        
        public class Raw {
            
            // aapt resource value: 0x7f040000
            public const int blow = 2130968576;
            
            // aapt resource value: 0x7f040001
            public const int button = 2130968577;
            
            // aapt resource value: 0x7f040002
            public const int chain_elephant = 2130968578;
            
            // aapt resource value: 0x7f040003
            public const int chain_lock = 2130968579;
            
            // aapt resource value: 0x7f040004
            public const int chaine_medallion = 2130968580;
            
            // aapt resource value: 0x7f040005
            public const int chess = 2130968581;
            
            // aapt resource value: 0x7f040006
            public const int close_window = 2130968582;
            
            // aapt resource value: 0x7f040007
            public const int error = 2130968583;
            
            // aapt resource value: 0x7f040008
            public const int item = 2130968584;
            
            // aapt resource value: 0x7f040009
            public const int item_panel_close = 2130968585;
            
            // aapt resource value: 0x7f04000a
            public const int item_panel_open = 2130968586;
            
            // aapt resource value: 0x7f04000b
            public const int lever = 2130968587;
            
            // aapt resource value: 0x7f04000c
            public const int lighter_01 = 2130968588;
            
            // aapt resource value: 0x7f04000d
            public const int magnet_gear = 2130968589;
            
            // aapt resource value: 0x7f04000e
            public const int magnet_water = 2130968590;
            
            // aapt resource value: 0x7f04000f
            public const int naildrawer = 2130968591;
            
            // aapt resource value: 0x7f040010
            public const int open_box_01 = 2130968592;
            
            // aapt resource value: 0x7f040011
            public const int open_box_02 = 2130968593;
            
            // aapt resource value: 0x7f040012
            public const int open_clock_01 = 2130968594;
            
            // aapt resource value: 0x7f040013
            public const int open_refrigerator = 2130968595;
            
            // aapt resource value: 0x7f040014
            public const int open_suitcase = 2130968596;
            
            // aapt resource value: 0x7f040015
            public const int open_window = 2130968597;
            
            // aapt resource value: 0x7f040016
            public const int puzzle_move_01 = 2130968598;
            
            // aapt resource value: 0x7f040017
            public const int puzzle_move_02 = 2130968599;
            
            // aapt resource value: 0x7f040018
            public const int radio_01 = 2130968600;
            
            // aapt resource value: 0x7f040019
            public const int radio_02 = 2130968601;
            
            // aapt resource value: 0x7f04001a
            public const int radio_03 = 2130968602;
            
            // aapt resource value: 0x7f04001b
            public const int radio_04 = 2130968603;
            
            // aapt resource value: 0x7f04001c
            public const int radio_05 = 2130968604;
            
            // aapt resource value: 0x7f04001d
            public const int radio_06 = 2130968605;
            
            // aapt resource value: 0x7f04001e
            public const int razor_01 = 2130968606;
            
            // aapt resource value: 0x7f04001f
            public const int razor_02 = 2130968607;
            
            // aapt resource value: 0x7f040020
            public const int reset = 2130968608;
            
            // aapt resource value: 0x7f040021
            public const int rotate_arrow = 2130968609;
            
            // aapt resource value: 0x7f040022
            public const int rotate_hanoi = 2130968610;
            
            // aapt resource value: 0x7f040023
            public const int rotate_puzzles = 2130968611;
            
            // aapt resource value: 0x7f040024
            public const int rotate_shoes = 2130968612;
            
            // aapt resource value: 0x7f040025
            public const int safe_number = 2130968613;
            
            // aapt resource value: 0x7f040026
            public const int safe_open = 2130968614;
            
            // aapt resource value: 0x7f040027
            public const int scissor_part01 = 2130968615;
            
            // aapt resource value: 0x7f040028
            public const int scissors = 2130968616;
            
            // aapt resource value: 0x7f040029
            public const int set = 2130968617;
            
            // aapt resource value: 0x7f04002a
            public const int set_magnet = 2130968618;
            
            // aapt resource value: 0x7f04002b
            public const int skip = 2130968619;
            
            // aapt resource value: 0x7f04002c
            public const int tape = 2130968620;
            
            // aapt resource value: 0x7f04002d
            public const int trumpet_02 = 2130968621;
            
            // aapt resource value: 0x7f04002e
            public const int tv_sparks = 2130968622;
            
            // aapt resource value: 0x7f04002f
            public const int unlock_01 = 2130968623;
            
            // aapt resource value: 0x7f040030
            public const int videotape = 2130968624;
            
            static Raw() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Raw() {
            }
        }
        
        public class String {
            
            // aapt resource value: 0x7f050000
            public const int app_name = 2131034112;
            
            // aapt resource value: 0x7f050001
            public const int lang = 2131034113;
            
            static String() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private String() {
            }
        }
        
        public class Style {
            
            // aapt resource value: 0x7f060000
            public const int Theme_NoBackground = 2131099648;
            
            static Style() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Style() {
            }
        }
    }
}
#pragma warning restore 1591
