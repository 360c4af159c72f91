namespace JalbeTra.Resources.Fonts.FontAwesome
{
    /// <summary>
    /// Glyphs of the FontAwesome5154Solid font used by name in the XAML.
    /// </summary>
    public static class FontAwesomeIcons
    {
        public const string FileCircleCheck = "\uf573";
        public const string ArrowRightLong = "\uf30b";
    }
}
