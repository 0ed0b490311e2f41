namespace VelreRen.Droid
{
    /// <summary>
    /// Android resource ids, as the Xamarin.Android build generates them from Resources/.
    /// </summary>
    public partial class Resource
    {
        public partial class Animation
        {
            public const int animate_slide_down_enter = 0x7f010000;
            public const int animate_slide_down_exit = 0x7f010001;
            public const int animate_slide_left_exit = 0x7f010002;
            public const int animate_slide_up_enter = 0x7f010003;
            public const int animate_slide_up_exit = 0x7f010004;
            public const int fade_in = 0x7f010010;
            public const int fade_out = 0x7f010011;
            public const int fadein = 0x7f010012;
            public const int fadeout = 0x7f010013;
            public const int slide_in_left = 0x7f010015;
            public const int slide_in_right = 0x7f010016;
            public const int slide_out_left = 0x7f010019;
            public const int slide_out_right = 0x7f01001a;
        }

        public partial class Color
        {
            public const int btnCareersDisabled = 0x7f060043;
            public const int btnCareersEnabled = 0x7f06002e;
            public const int loaderbackgoundcolor = 0x7f060000;
            public const int progressShadow = 0x7f060001;
        }

        public partial class Drawable
        {
            public const int AllJobs = 0x7f080000;
            public const int Arabic_Icon = 0x7f080001;
            public const int check = 0x7f080002;
            public const int Contact = 0x7f080003;
            public const int Contact_Icon = 0x7f080004;
            public const int DC_language = 0x7f080005;
            public const int DcBackButton = 0x7f080006;
            public const int DcBackButtonEng = 0x7f080007;
            public const int DcCarousalArrow = 0x7f08007d;
            public const int DcCarousalArrowLeft = 0x7f0800a3;
            public const int DCUrgentNeeds = 0x7f080008;
            public const int Determination_People_Icon = 0x7f080009;
            public const int Editor_choice = 0x7f08000a;
            public const int Experinced = 0x7f08000b;
            public const int Facebook = 0x7f08000c;
            public const int Fresh_Grad_Icon = 0x7f08000d;
            public const int Google = 0x7f08000e;
            public const int header_compaign_filter_ic = 0x7f08000f;
            public const int header_compaign_filter_select_ic = 0x7f080010;
            public const int home_arrow = 0x7f080011;
            public const int home_arrow_left = 0x7f080012;
            public const int Instagram = 0x7f080013;
            public const int Linkedin = 0x7f080014;
            public const int Login_Icon = 0x7f080015;
            public const int MessageIcon = 0x7f080016;
            public const int Mobile = 0x7f080017;
            public const int More_Logout = 0x7f080018;
            public const int More_Myprofile = 0x7f080019;
            public const int More_Rasheed = 0x7f08001a;
            public const int Onboarding = 0x7f08001b;
            public const int Privacy_Policy = 0x7f08001c;
            public const int Profile_Icon = 0x7f08001d;
            public const int Recommanded_Icon = 0x7f08001e;
            public const int Scholership = 0x7f08001f;
            public const int Share_App = 0x7f080020;
            public const int Twitter = 0x7f080021;
            public const int UAENational = 0x7f080022;
            public const int Volunteer = 0x7f080023;
            public const int Web = 0x7f080024;
            public const int YouTube = 0x7f080025;
        }

        public partial class Id
        {
            public const int arrow_to = 0x7f0a0000;
            public const int back_to = 0x7f0a0001;
            public const int bottom_navigation = 0x7f0a0002;
            public const int browserView = 0x7f0a0003;
            public const int btnApply = 0x7f0a0004;
            public const int btnCancel = 0x7f0a0005;
            public const int btnCareers = 0x7f0a0006;
            public const int btnDone = 0x7f0a0007;
            public const int btnReload = 0x7f0a0008;
            public const int btnReset = 0x7f0a0009;
            public const int btnRetry = 0x7f0a000a;
            public const int btnSave = 0x7f0a000b;
            public const int contactus_list = 0x7f0a000c;
            public const int content_frame = 0x7f0a000d;
            public const int detail_list = 0x7f0a000e;
            public const int etDepartment = 0x7f0a000f;
            public const int etEmail = 0x7f0a0010;
            public const int etMobile = 0x7f0a0011;
            public const int etName = 0x7f0a0012;
            public const int etTelephone = 0x7f0a0013;
            public const int etTitle = 0x7f0a0014;
            public const int filter_list = 0x7f0a0015;
            public const int frameContainer = 0x7f0a0016;
            public const int happiness_content_frame = 0x7f0a0017;
            public const int happiness_dialog_frame = 0x7f0a0018;
            public const int imageProfile = 0x7f0a0019;
            public const int imgCartClose = 0x7f0a001a;
            public const int ivArrow = 0x7f0a001b;
            public const int ivCard = 0x7f0a001c;
            public const int ivFilter = 0x7f0a001d;
            public const int ivQrCode = 0x7f0a001e;
            public const int ivSearch = 0x7f0a001f;
            public const int job_list = 0x7f0a0020;
            public const int menubtn = 0x7f0a0021;
            public const int mvxRecyclerView = 0x7f0a0022;
            public const int mvxRecyclerViewJobs = 0x7f0a0023;
            public const int mWebView = 0x7f0a0024;
            public const int myJobCartWebView = 0x7f0a0025;
            public const int navigationHappiness = 0x7f0a0026;
            public const int navigationHome = 0x7f0a0027;
            public const int navigationMyJobs = 0x7f0a0028;
            public const int navigationProfile = 0x7f0a0029;
            public const int navigationSearch = 0x7f0a002a;
            public const int picker_list = 0x7f0a002b;
            public const int profile_list = 0x7f0a002c;
            public const int recycler_view = 0x7f0a002d;
            public const int RecyclerViewBanner = 0x7f0a002e;
            public const int rlProfileImage = 0x7f0a002f;
            public const int rlQrCode = 0x7f0a0030;
            public const int search_view = 0x7f0a0031;
            public const int search_view_picker = 0x7f0a0032;
            public const int searchview = 0x7f0a0033;
            public const int spinnerOrderBy = 0x7f0a0034;
            public const int spinnerSortBy = 0x7f0a0035;
            public const int tabLayout = 0x7f0a0036;
            public const int tabLayout2 = 0x7f0a0037;
            public const int toolbarMenu = 0x7f0a0038;
            public const int tvDepartmentName = 0x7f0a0039;
            public const int txtClose = 0x7f0a003a;
            public const int txtTermsAndConditions = 0x7f0a003b;
            public const int viewPager = 0x7f0a003c;
            public const int viewPager2 = 0x7f0a003e;
            public const int webView = 0x7f0a003f;
            public const int webview = 0x7f0a0040;
            public const int webViewLoader = 0x7f0a0041;
            public const int wvDepartmentDesc = 0x7f0a0042;
        }

        public partial class Layout
        {
            public const int fragment_account = 0x7f0c0000;
            public const int fragment_department_detail = 0x7f0c0001;
            public const int fragment_jobdetails = 0x7f0c0002;
            public const int fragment_jobdetails_summary = 0x7f0c0003;
            public const int fragment_profile = 0x7f0c0004;
            public const int fragment_webview = 0x7f0c0042;
            public const int item_category = 0x7f0c0005;
            public const int item_contactus = 0x7f0c0006;
            public const int item_employer = 0x7f0c0007;
            public const int item_filter = 0x7f0c0008;
            public const int item_job = 0x7f0c0009;
            public const int item_job_detail = 0x7f0c000a;
            public const int item_more = 0x7f0c000b;
            public const int item_picker = 0x7f0c000c;
            public const int item_profile = 0x7f0c000d;
            public const int item_subcategory = 0x7f0c000e;
            public const int JobsView = 0x7f0c000f;
            public const int RashidView = 0x7f0c0010;
            public const int screen_advance_picker = 0x7f0c0011;
            public const int screen_autologin = 0x7f0c0012;
            public const int screen_child = 0x7f0c0013;
            public const int screen_contactus = 0x7f0c0014;
            public const int screen_filter = 0x7f0c0015;
            public const int screen_my_job_cart = 0x7f0c0016;
            public const int screen_tab1 = 0x7f0c0017;
            public const int screen_tab2 = 0x7f0c0018;
            public const int screen_tab3 = 0x7f0c0019;
            public const int screen_tab4 = 0x7f0c001a;
            public const int screen_tab5 = 0x7f0c001b;
            public const int SplashScreen = 0x7f0c001c;
            public const int TabsRootView = 0x7f0c001d;
        }

        public partial class Menu
        {
            public const int bottom_navigation_main = 0x7f0d0000;
        }

        public partial class Mipmap
        {
            public const int icon = 0x7f0e0000;
        }

        public partial class String
        {
            public const int app_name = 0x7f0f0000;
        }

        public partial class Style
        {
            public const int AppTheme = 0x7f100000;
            public const int AppTheme_Login = 0x7f100001;
            public const int AppTheme_Splash = 0x7f100002;
        }
    }
}
