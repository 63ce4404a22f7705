/*
 * Keeps asset paths as compile-time constants, so every loader spells each asset the same way.
 */
namespace ZenriTec
{
    /// <summary>
    /// Asset names loaded from more than one place.
    /// </summary>
    public static class ContentPaths
    {
        /// <summary>
        /// Each path is relative, uses backslash separators and has no file extension.
        /// </summary>
        public const string Content_movie_intro = "Content\\movie\\intro";
        public const string Content_sprite_mainMenu = "Content\\sprite\\mainMenu";
        public const string Content_sprite_menuSelectBoxAni = "Content\\sprite\\menuSelectBoxAni";
        public const string Content_font_repSF = "Content\\font\\repSF";
        public const string Content_sprite_moveDesc_mr = "Content\\sprite\\moveDesc_mr";
        public const string Content_sprite_moveDesc_bs = "Content\\sprite\\moveDesc_bs";
        public const string Content_sprite_moveDesc_sh = "Content\\sprite\\moveDesc_sh";
        public const string Content_sprite_moveDesc_torp = "Content\\sprite\\moveDesc_torp";
    }
}
