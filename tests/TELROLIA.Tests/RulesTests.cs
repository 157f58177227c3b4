/*
 * Pins down the app's text helpers with fixed examples. These are digit grouping, the numeric
 * check and JSON field lookup, plus the time and Persian date formats the screens use.
 */
using System;
using TELROLIA.API.Model;
using TELROLIA.Service;
using Xunit;

namespace TELROLIA.Tests
{
    // The rules the jobs rest on, in the app's own code.
    public class RulesTests
    {
        /// <summary>
        /// "-1234.500" becomes "-1,234.5": the sign is kept, trailing zeros are dropped, and a
        /// whole "100.00" loses its decimal point. Leading zeros go, and empty input shows "0".
        /// </summary>
        [Theory]
        [InlineData("1234567", "1,234,567")]
        [InlineData("-1234.500", "-1,234.5")]
        [InlineData("100.00", "100")]
        [InlineData("0012", "12")]
        [InlineData("", "0")]
        public void Digit_groups_thousands_keeps_sign_and_trims_decimals(string amount, string shown)
            => Assert.Equal(shown, Digit3.Digit(amount, ","));

        /// <summary>
        /// Surrounding spaces are accepted, but separators and letters are not.
        /// </summary>
        [Theory]
        [InlineData("600100", true)]
        [InlineData(" 42 ", true)]
        [InlineData("", false)]
        [InlineData("1,000", false)]
        [InlineData("12a", false)]
        public void IsNumeric_accepts_digits_only(string text, bool numeric) => Assert.Equal(numeric, text.IsNumeric());

        [Fact]
        public void JsonValue_reads_a_terminal_result_field()
        {
            var result = "{\"resultCode\":0,\"terminalID\":\"21004512\",\"maskedCardNumber\":\"603799******1235\"}";
            Assert.Equal("0", Numeric.JsonValue(result, "resultCode"));
            Assert.Equal("603799******1235", Numeric.JsonValue(result, "maskedCardNumber"));
            // A missing key gives an empty string rather than null; the numeric resultCode 0 comes
            // back as the text "0".
            Assert.Equal("", Numeric.JsonValue(result, "referenceID"));
        }

        [Fact]
        public void Confirmation_time_is_shown_as_hours_minutes_seconds()
        {
            var model = new DepositConfirmModel();
            Assert.Equal("00:00:00", model.Column2);
            // A five-digit time gets a leading zero, so "93015" reads as 09:30:15.
            model.Column2 = "93015";
            Assert.Equal("09:30:15", model.Column2);
        }

        [Fact]
        public void Persian_date_is_year_month_day_unpadded() => Assert.Equal("1403/1/1", new Calendar().Persian(new DateTime(2024, 3, 20)));
    }
}
