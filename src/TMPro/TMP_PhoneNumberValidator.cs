/*
 * Formats digit entry for a TextMeshPro input field into the pattern (xxx) xxx-xxxx, one keystroke
 * at a time. Validate returns the null character for any non-digit. For a digit, it adds the digit
 * to the text along with whatever punctuation belongs before or after it, chosen only by the
 * current text length, and sets the caret just past the result.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>
    /// Validates phone number input field with format (xxx) xxx-xxxx.
    /// </summary>
    [Serializable]
    public class TMP_PhoneNumberValidator : TMP_InputValidator
    {
        // Custom text input validation function
        public override char Validate(ref string text, ref int pos, char ch)
        {
            Debug.Log("Trying to validate...");

            // Check to make sure the ch (character) is numeric
            if (ch < '0' || ch > '9') return (char)0;

            // Get the length of the input string
            int length = text.Length;

            // Process all cases, starting with the ideal format (completed) and working backwards.
            for (int i = 0; i < length + 1; ++i)
            {
                // Only the iteration where i equals the current length changes the text. Earlier
                // iterations just overwrite pos, so the caret ends at the value from the case
                // matching the length.
                switch (i)
                {
                    case 0:
                        // Empty text: typing '5' gives "(5", with the caret at 2.
                        if (i == length) text = "(" + ch;
                        pos = 2;
                        break;
                    case 1:
                        if (i == length) text = text + ch;
                        pos = 2;
                        break;
                    case 2:
                        if (i == length) text = text + ch;
                        pos = 3;
                        break;
                    case 3:
                        // Three characters in, "(12" plus '3' becomes "(123) " with the caret at
                        // 6, ready for the next group of digits.
                        if (i == length) text = text + ch + ") ";
                        pos = 6;
                        break;
                    // Lengths 4 and 5 cover text that lacks the closing parenthesis or its space,
                    // so those are inserted before the digit. For example, "(123" plus '4' gives
                    // "(123) 4".
                    case 4:
                        if (i == length) text = text + ") " + ch;
                        pos = 7;
                        break;
                    case 5:
                        if (i == length) text = text + " " + ch;
                        pos = 7;
                        break;
                    case 6:
                        if (i == length) text = text + ch;
                        pos = 7;
                        break;
                    case 7:
                        if (i == length) text = text + ch;
                        pos = 8;
                        break;
                    case 8:
                        // "(123) 45" plus '6' becomes "(123) 456-" with the caret at 10. Length 9
                        // likewise supplies a missing hyphen before the digit.
                        if (i == length) text = text + ch + "-";
                        pos = 10;
                        break;
                    case 9:
                        if (i == length) text = text + "-" + ch;
                        pos = 11;
                        break;
                    case 10:
                        if (i == length) text = text + ch;
                        pos = 11;
                        break;
                    case 11:
                        if (i == length) text = text + ch;
                        pos = 12;
                        break;
                    case 12:
                        if (i == length) text = text + ch;
                        pos = 13;
                        break;
                    case 13:
                        // Length 13 takes the final digit. At 14 or more no case matches the
                        // length, so the text is unchanged and pos ends at 14.
                        if (i == length) text = text + ch;
                        pos = 14;
                        break;
                }
            }
            return ch;
        }
    }
}
