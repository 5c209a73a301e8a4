/*
 * Checks the digit and phone-number validators by passing characters one at a time, as a TMP input
 * field would, with the caret starting at the end of the text. A refused character returns char 0
 * and leaves the text unchanged. The phone validator builds the number as (555) 555-5555 from
 * digits alone.
 */
using TMPro;
using Xunit;

public class ValidatorTests
{
    private static string Type(TMP_InputValidator validator, string typed, string text = "")
    {
        int pos = text.Length;
        foreach (char ch in typed) validator.Validate(ref text, ref pos, ch);
        return text;
    }

    [Fact]
    public void DigitFieldTakesDigitsAndRefusesALetter()
    {
        var validator = new TMP_DigitValidator();
        Assert.Equal("123", Type(validator, "12a3"));
        string text = "1";
        int pos = 1;
        Assert.Equal((char)0, validator.Validate(ref text, ref pos, 'x'));
        Assert.Equal(("1", 1), (text, pos));
    }

    [Fact]
    public void PhoneFieldBuildsTheNumberDigitByDigit()
    {
        var validator = new TMP_PhoneNumberValidator();
        Assert.Equal("(555) 5", Type(validator, "5555"));
        Assert.Equal("(555) 555-5555", Type(validator, "55x55b555-555"));
    }

    [Fact]
    public void PhoneFieldRefusesALetterAndAppendsNothingOnceFull()
    {
        var validator = new TMP_PhoneNumberValidator();
        string text = "(555) 5";
        int pos = 7;
        Assert.Equal((char)0, validator.Validate(ref text, ref pos, 'a'));
        Assert.Equal("(555) 5", text);

        text = "(555) 555-5555";
        // With the caret at 3 in a full number, the digit is returned but the text stays the same
        // and the caret moves to the end, 14.
        pos = 3;
        Assert.Equal('7', validator.Validate(ref text, ref pos, '7'));
        Assert.Equal(("(555) 555-5555", 14), (text, pos));
    }
}
