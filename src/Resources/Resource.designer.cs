// Made by aapt from Resources/, in the form Xamarin keeps.
namespace QrSample
{
	public partial class Resource
	{
		public partial class Drawable
		{
			public const int bubble_a = 2130837504;
			public const int bubble_b = 2130837505;
			public const int icon = 2130837506;
		}

		public partial class Id
		{
			public const int Wrapper = 2131034115;
			public const int buttonC = 2131034122;
			public const int buttonC2 = 2131034123;
			public const int buttonMe = 2131034112;
			public const int comment = 2131034116;
			public const int msg_back = 2131034114;
			public const int msgview = 2131034113;
			public const int resulttext = 2131034117;
			public const int resulttext2 = 2131034118;
			public const int resulttext3 = 2131034119;
			public const int resulttext4 = 2131034120;
			public const int resulttext5 = 2131034121;
		}

		public partial class Layout
		{
			public const int Facturas = 2130903040;
			public const int MyProgressDialog = 2130903041;
			public const int Notificacion = 2130903042;
			public const int RightComment = 2130903043;
			public const int ValConsulta = 2130903044;
		}

		public partial class Raw
		{
			public const int notify = 2130968576;
			public const int ring = 2130968577;
		}
	}
}
