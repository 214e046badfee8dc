// Stand-in for Java's BigDecimal and DecimalFormat: parsing and formatting as Java does, for what the app asks of them.
using System;
using System.Globalization;

namespace Java.Math
{
	public class BigDecimal
	{
		internal decimal Value;

		public BigDecimal(string val) { Value = decimal.Parse(val, NumberStyles.Float, CultureInfo.InvariantCulture); }
	}
}

namespace Java.Text
{
	public class DecimalFormatSymbols
	{
		public char DecimalSeparator, GroupingSeparator;
	}

	public class DecimalFormat
	{
		int grouping;
		DecimalFormatSymbols symbols;
		public int MaximumFractionDigits, MinimumFractionDigits;

		// The grouping size is the count of digits after the integer part's last comma.
		public DecimalFormat(string pattern, DecimalFormatSymbols symbols)
		{
			string integer = pattern.Split('.')[0];
			grouping = integer.Contains(",") ? integer.Length - integer.LastIndexOf(',') - 1 : 0;
			this.symbols = symbols;
		}

		// Java's default rounding is HALF_EVEN.
		public string Format(Java.Math.BigDecimal number)
		{
			decimal value = System.Math.Round(number.Value, MaximumFractionDigits, MidpointRounding.ToEven);
			string[] parts = System.Math.Abs(value).ToString("F" + MaximumFractionDigits, CultureInfo.InvariantCulture).Split('.');
			string integer = parts[0], fraction = (parts.Length > 1 ? parts[1].TrimEnd('0') : "").PadRight(MinimumFractionDigits, '0');
			for (int i = integer.Length - grouping; grouping > 0 && i > 0; i -= grouping)
				integer = integer.Insert(i, symbols.GroupingSeparator.ToString());
			return (value < 0 ? "-" : "") + integer + (fraction.Length > 0 ? symbols.DecimalSeparator + fraction : "");
		}
	}
}
