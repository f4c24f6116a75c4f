using System;

namespace CommonLib
{
    /// <summary>
    /// The rules a new password must meet.
    /// </summary>
    public class SecurityManager
    {
        /// <summary>
        /// OK, or the first rule the password breaks. The two ID rules need the user's ID, which
        /// CheckPasswordStrength does not get; the dialogs compare with the ID themselves.
        /// </summary>
        public enum PasswordStrength
        {
            OK,
            PWD_LENGTH_LOW,
            VERY_LOW,
            SPECIAL_LOW,
            SEQUENCE_LOW,
            REPEAT_LOW,
            SAME_BEFORE_ID_LOW,
            SAME_AFTER_ID_LOW,
            Invalid_TooLong,
            Valid_Weak,
            Invalid_Empty = PWD_LENGTH_LOW,
            Invalid_OnlyDigit = VERY_LOW,
            Invalid_AllCharacterTypeMissing = SPECIAL_LOW,
            Invalid_ContinuousCharacter = SEQUENCE_LOW,
            Invalid_IncludesUserID = SAME_BEFORE_ID_LOW,
            Similar = SAME_AFTER_ID_LOW,
        }

        /// <summary>
        /// Rules in order: at least 8 characters; more than one kind of the three kinds letters,
        /// digits and others; with only two kinds at least 10 characters; no three characters
        /// stepping by one ("abc", "321"); no character three times in a row.
        /// </summary>
        public static PasswordStrength CheckPasswordStrength(string strPassword)
        {
            if (strPassword == null || strPassword.Length < 8)
                return PasswordStrength.PWD_LENGTH_LOW;

            bool bLetter = false, bDigit = false, bOther = false;
            foreach (char c in strPassword)
            {
                if (char.IsLetter(c))
                    bLetter = true;
                else if (char.IsDigit(c))
                    bDigit = true;
                else
                    bOther = true;
            }
            int nKinds = (bLetter ? 1 : 0) + (bDigit ? 1 : 0) + (bOther ? 1 : 0);
            if (nKinds == 1)
                return PasswordStrength.VERY_LOW;
            if (nKinds == 2 && strPassword.Length < 10)
                return PasswordStrength.SPECIAL_LOW;

            for (int i = 2; i < strPassword.Length; i++)
            {
                int nStep = strPassword[i - 1] - strPassword[i - 2];
                if (Math.Abs(nStep) == 1 && strPassword[i] - strPassword[i - 1] == nStep)
                    return PasswordStrength.SEQUENCE_LOW;
            }
            for (int i = 2; i < strPassword.Length; i++)
            {
                if (strPassword[i] == strPassword[i - 1] && strPassword[i] == strPassword[i - 2])
                    return PasswordStrength.REPEAT_LOW;
            }
            return PasswordStrength.OK;
        }
    }
}
