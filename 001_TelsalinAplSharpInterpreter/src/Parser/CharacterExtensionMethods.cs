namespace Telsalin.AplSharp.Interpreter.Parser
{
    internal static class CharacterExtensionMethods
    {
        public static bool IsNameStartCharacter(this char character)
        {
            // IsLetter is the ASCII-only test below, so neither a digit nor an accented letter can
            // start a name.
            if (character.IsLetter() || character == '_')
                return true;
            return false;
        }

        internal static bool IsNamePartCharacter(this char character)
        {
            // Digits are allowed after the first character: every character of _a1 passes here,
            // while '1' fails IsNameStartCharacter.
            return character.IsNameStartCharacter() || character.IsDigit();
        }

        internal static bool IsDigit(this char character)
        {
            // Only '0' to '9' count, unlike char.IsDigit, which also accepts other Unicode decimal
            // digits.
            switch (character)
            {
                case '0':
                case '1':
                case '2':
                case '3':
                case '4':
                case '5':
                case '6':
                case '7':
                case '8':
                case '9':
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Only ASCII letters count: 'a' to 'z' and 'A' to 'Z'. Accented and other Unicode letters
        /// return false.
        /// </summary>
        public static bool IsLetter(this char character)
        {
            if (character >= 'a' && character <= 'z')
                return true;
            if (character >= 'A' && character <= 'Z')
                return true;
            return false;
        }

        public static bool IsLineEndOrDiamond(this char character)
        {
            switch (character)
            {
                case '\n':
                case '\r':
                case '\u22C4':
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsLineEnd(this char character)
        {
            switch (character)
            {
                case '\n':
                case '\r':
                    return true;
                default:
                    return false;
            }
        }
    }
}
