/*
 * Input validator that accepts only the characters 0 to 9 and rejects every other character.
 */
using System;

namespace TMPro
{
    [Serializable]
    public class TMP_DigitValidator : TMP_InputValidator
    {
        // Custom text input validation function for a Digit
        public override char Validate(ref string text, ref int pos, char ch)
        {
            // Check if input is a digit from 0-9
            if (ch >= '0' && ch <= '9')
            {
                // Appends at the end of text rather than at pos, then moves pos one step right.
                text += ch;
                pos++;
                return ch;
            }

            return (char)0;
        }
    }
}
