#pragma warning disable 1591

namespace DorriTor
{
	/// <summary>
	/// Helper class that has references to all resources within the project.
	/// </summary>
	public partial class Resource
	{
		
		public partial class Styleable
		{
			
			/// <summary>
			/// Private constructor: this nested class only groups members and is not instantiated.
			/// </summary>
			private Styleable()
			{
			}
		}
		
		public partial class Transition
		{
			
			// aapt resource value: 0x7f140000
			public const int lb_browse_enter_transition = 2132017152;
			
			// aapt resource value: 0x7f140001
			public const int lb_browse_entrance_transition = 2132017153;
			
			// aapt resource value: 0x7f140002
			public const int lb_browse_headers_in = 2132017154;
			
			// aapt resource value: 0x7f140003
			public const int lb_browse_headers_out = 2132017155;
			
			// aapt resource value: 0x7f140004
			public const int lb_browse_return_transition = 2132017156;
			
			// aapt resource value: 0x7f140005
			public const int lb_details_enter_transition = 2132017157;
			
			// aapt resource value: 0x7f140006
			public const int lb_details_return_transition = 2132017158;
			
			// aapt resource value: 0x7f140007
			public const int lb_enter_transition = 2132017159;
			
			// aapt resource value: 0x7f140008
			public const int lb_guidedstep_activity_enter = 2132017160;
			
			// aapt resource value: 0x7f140009
			public const int lb_guidedstep_activity_enter_bottom = 2132017161;
			
			// aapt resource value: 0x7f14000a
			public const int lb_return_transition = 2132017162;
			
			// aapt resource value: 0x7f14000b
			public const int lb_shared_element_enter_transition = 2132017163;
			
			// aapt resource value: 0x7f14000c
			public const int lb_shared_element_return_transition = 2132017164;
			
			// aapt resource value: 0x7f14000d
			public const int lb_title_in = 2132017165;
			
			// aapt resource value: 0x7f14000e
			public const int lb_title_out = 2132017166;
			
			// aapt resource value: 0x7f14000f
			public const int lb_vertical_grid_enter_transition = 2132017167;
			
			// aapt resource value: 0x7f140010
			public const int lb_vertical_grid_entrance_transition = 2132017168;
			
			// aapt resource value: 0x7f140011
			public const int lb_vertical_grid_return_transition = 2132017169;
			
			/// <summary>
			/// Runs once, before the first static member access. Reading a const is not such an
			/// access, because C# copies const values into the calling code at compile time. Each
			/// id equals the hex value in its comment, e.g. 0x7f140000 is 2132017152, rising by one
			/// per entry.
			/// </summary>
			static Transition()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Transition()
			{
			}
		}
		
		public partial class Xml
		{
			
			// aapt resource value: 0x7f150000
			public const int image_share_filepaths = 2132082688;
			
			// aapt resource value: 0x7f150001
			public const int prefernce_fragment_display = 2132082689;
			
			// aapt resource value: 0x7f150002
			public const int prefernce_fragment_general = 2132082690;
			
			// aapt resource value: 0x7f150003
			public const int prefernce_fragment_server = 2132082691;
			
			// aapt resource value: 0x7f150004
			public const int provider_paths = 2132082692;
			
			// aapt resource value: 0x7f150005
			public const int standalone_badge = 2132082693;
			
			// aapt resource value: 0x7f150006
			public const int standalone_badge_gravity_bottom_end = 2132082694;
			
			// aapt resource value: 0x7f150007
			public const int standalone_badge_gravity_bottom_start = 2132082695;
			
			// aapt resource value: 0x7f150008
			public const int standalone_badge_gravity_top_start = 2132082696;
			
			// aapt resource value: 0x7f150009
			public const int standalone_badge_offset = 2132082697;
			
			// aapt resource value: 0x7f15000a
			public const int xamarin_essentials_fileprovider_file_paths = 2132082698;
			
			/// <summary>
			/// Same pattern for Xml resources: 0x7f150000 is 2132082688, and each following entry
			/// is one more.
			/// </summary>
			static Xml()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			/// <summary>
			/// Private, so the class cannot be instantiated.
			/// </summary>
			private Xml()
			{
			}
		}
	}
}
#pragma warning restore 1591
