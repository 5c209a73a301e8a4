/*
 * Input validator that builds a phone number in the form (999) 999-9999 as digits are typed and
 * rejects any other character. The current text length alone decides which punctuation goes in
 * with the digit and where the caret ends, so a digit always extends the end of the text. Every
 * call writes a message to the Unity console.
 */
using System;
using UnityEngine;
using UnityEngine.Diagnostics;

namespace TMPro
{
    [Serializable]
    public class TMP_PhoneNumberValidator: TMP_InputValidator
    {
        // Custom text input validation function for phone numbers of the format (999) 999-9999
        public override char Validate(ref string text, ref int pos, char ch)
        {
            Debug.Log("Trying to validate...");
            // The incoming pos is ignored; the digit is placed only by how many characters are
            // already there.
            var l = text.Length;
            if (ch >= '0' && ch <= '9')
            {
                // Only the pass where i equals the length appends, but every case sets pos, so the
                // last pass decides the caret. At length 14 or more no case matches the last pass,
                // so nothing is appended and pos stays 14 from case 13, yet the digit is still
                // returned.
                for (int i = 0; i < l + 1; i++)
                {
                    switch (i)
                    {
                        // With empty text the digit opens the area code: 5 gives (5 with pos 2.
                        case 0:
                            // If the first character is inserted
                            if (i == l)
                            {
                                text = $"({ch}";
                            }
                            
                            pos = 2;
                            break;
                        case 1:
                            // If second character is inserted
                            if (i == l)
                            {
                                text += ch;
                            }
                            
                            pos = 2;
                            break;
                        case 2:
                            // If third character is inserted
                            if (i == l)
                            {
                                text += ch;
                            }
                            
                            pos = 3;
                            break;
                        // The third area-code digit brings the closing bracket and space with it:
                        // (55 plus 5 gives "(555) " and pos 6, so the caret lands past the
                        // separator.
                        case 3:
                            // If fourth character is inserted
                            if (i == l)
                            {
                                text += $"{ch}) ";
                            }
                            
                            pos = 6;
                            break;
                        // Lengths 1, 4, 5 and 9 never arise from typing forward, since separators
                        // come with digits; they appear after deleting back into a separator, e.g.
                        // (555 plus 1 becomes (555) 1.
                        case 4:
                            // If fifth character is inserted
                            if (i == l)
                            {
                                text += $") {ch}";
                            }
                           
                            pos = 7;
                            break;
                        case 5:
                            // If sixth character is inserted
                            if (i == l)
                            {
                                text += $" {ch}";
                            }

                            pos = 7;
                            break;
                        case 6:
                            // If seventh character is inserted
                            if (i == l)
                            {
                                text += ch;
                            }
                            
                            pos = 7;
                            break;
                        case 7:
                            // If eighth character inserted
                            if (i == l)
                            {
                                text += ch;
                            }

                            pos = 8;
                            break;
                        // (555) 55 plus 5 gives (555) 555- with pos 10.
                        case 8:
                            // If ninth character is inserted
                            if (i == l)
                            {
                                text += $"{ch}-";
                            }
                            
                            pos = 10;
                            break;
                        case 9:
                            // If tenth character is inserted
                            if (i == l)
                            {
                                text += $"-{ch}";
                            }
                            
                            pos = 11;
                            break;
                        case 10:
                            // If eleventh character is inserted
                            if (i == l)
                            {
                                text += ch;
                            }
                            
                            pos = 11;
                            break;
                        case 11:
                            // If twelfth character is inserted
                            if (i == l)
                            {
                                text += ch;
                            }
                            
                            pos = 12;
                            break;
                        case 12:
                            // If thirteenth character is inserted
                            if (i == l)
                            {
                                text += ch;
                            }
                            
                            pos = 13;
                            break;
                        // Completes the number: (555) 555-555 plus 5 gives the 14-character (555)
                        // 555-5555 with pos 14.
                        case 13:
                            // If fourteenth character is inserted
                            if (i == l)
                            {
                                text += ch;
                            }
                            
                            pos = 14;
                            break;
                    }
                }

                return ch;
            }

            // Returning char 0 tells the input field to drop the typed character.
            return (char)0;
        }
    }
}
