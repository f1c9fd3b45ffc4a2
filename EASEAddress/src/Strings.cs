/*
 * Gives the application's texts as static read-only properties, each a getter returning a constant
 * string. Texts with numbered placeholders are meant for string.Format, and the number of
 * placeholders is the number of arguments a caller has to pass.
 */
namespace EASE.Address
{
    /// <summary>
    /// The application's texts. The readable keys hold their text; the other keys are hidden
    /// resource strings, which give back their own key, with the placeholders their callers fill.
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// Example: string.Format with this text and "Speaker 1" gives "Position of Speaker 1".
        /// </summary>
        public static string EditReferenceCursorPositionTitle { get { return "Position of {0}"; } }
        /// <summary>
        /// No placeholders: shown as it stands.
        /// </summary>
        public static string NoFrequencyResponseData { get { return "No frequency response data"; } }
        public static string TemperatureLabel { get { return "Temperature"; } }
        /// <summary>
        /// These keys return their own name, so showing one shows the key itself; where arguments
        /// are taken, the name is followed by a space and one placeholder per argument.
        /// </summary>
        public static string _165 { get { return "_165"; } }
        public static string _256 { get { return "_256"; } }
        public static string _266 { get { return "_266"; } }
        /// <summary>
        /// Takes three arguments; string.Format with fewer than three throws FormatException, while
        /// extra arguments are ignored.
        /// </summary>
        public static string _267 { get { return "_267 {0} {1} {2}"; } }
        /// <summary>
        /// Also takes three arguments, in the order {0}, {1}, {2}.
        /// </summary>
        public static string _274 { get { return "_274 {0} {1} {2}"; } }
        public static string _275 { get { return "_275"; } }
        /// <summary>
        /// Takes one argument: formatting with 5 gives "ae 5".
        /// </summary>
        public static string ae { get { return "ae {0}"; } }
        public static string af { get { return "af {0}"; } }
        public static string al { get { return "al"; } }
        public static string bf { get { return "bf"; } }
        public static string cc { get { return "cc"; } }
        public static string co { get { return "co"; } }
        public static string cx { get { return "cx"; } }
        public static string da { get { return "da"; } }
        public static string db { get { return "db"; } }
        /// <summary>
        /// One argument, like ae and af.
        /// </summary>
        public static string dj { get { return "dj {0}"; } }
        public static string ds { get { return "ds"; } }
        public static string dt { get { return "dt"; } }
        public static string du { get { return "du"; } }
        public static string dx { get { return "dx"; } }
        public static string dy { get { return "dy"; } }
        public static string dz { get { return "dz"; } }
        public static string e { get { return "e"; } }
        public static string ea { get { return "ea"; } }
        public static string eb { get { return "eb"; } }
        public static string ec { get { return "ec"; } }
        public static string ed { get { return "ed"; } }
        public static string ee { get { return "ee"; } }
        public static string ef { get { return "ef"; } }
        /// <summary>
        /// Takes two arguments, as gj does.
        /// </summary>
        public static string eg { get { return "eg {0} {1}"; } }
        public static string eh { get { return "eh"; } }
        public static string ei { get { return "ei"; } }
        public static string ej { get { return "ej"; } }
        public static string ek { get { return "ek"; } }
        public static string el { get { return "el"; } }
        public static string em { get { return "em"; } }
        public static string en { get { return "en"; } }
        public static string eo { get { return "eo"; } }
        public static string ep { get { return "ep"; } }
        /// <summary>
        /// Plain text with no placeholders, like most two-letter keys here.
        /// </summary>
        public static string eq { get { return "eq"; } }
        public static string er { get { return "er"; } }
        public static string es { get { return "es"; } }
        public static string et { get { return "et"; } }
        public static string eu { get { return "eu"; } }
        public static string ev { get { return "ev"; } }
        public static string ew { get { return "ew"; } }
        public static string ex { get { return "ex"; } }
        public static string ey { get { return "ey"; } }
        public static string fo { get { return "fo"; } }
        public static string fx { get { return "fx"; } }
        public static string gf { get { return "gf"; } }
        public static string gj { get { return "gj {0} {1}"; } }
        public static string go { get { return "go"; } }
        public static string gp { get { return "gp"; } }
        public static string gq { get { return "gq"; } }
        public static string h { get { return "h"; } }
        /// <summary>
        /// v and z each take one argument: formatting "v {0}" with 5 gives "v 5".
        /// </summary>
        public static string v { get { return "v {0}"; } }
        public static string z { get { return "z {0}"; } }
    }
}
