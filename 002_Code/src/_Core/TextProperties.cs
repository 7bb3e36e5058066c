/*
 * Text layout options stored as bit values: bits 0–2 pick justification, bits 3–5 add styles, and
 * each alias below repeats one bit or ORs two together.
 */
namespace _Core {
    // general enum for text justification & other
    public enum TextProperties {
        /// <summary>
        /// No member is zero, so a default TextProperties value matches no named option.
        /// </summary>
        JustifiedLeft = (1 << 0),		// 0001
        JustifiedCentre = (1 << 1),		// 0010
        JustifiedRight = (1 << 2),		// 0100
        StyleOutline = (1 << 3),		// 1000
        StyleUnderline = (1 << 4),		// 1 0000
        Background = (1 << 5),			// 10 0000
        Centre = JustifiedCentre,
        Centered = JustifiedCentre,
        CenterAligned = JustifiedCentre,
        CentreAligned = JustifiedCentre,
        AlignCentre = JustifiedCentre,
        ALIGN_CENTRE_X = JustifiedCentre,
        CenteredX = JustifiedLeft,
        Left = JustifiedLeft,
        ALIGN_LEFT = JustifiedLeft,
        NONE = JustifiedLeft,
        DefaultTop = JustifiedLeft,
        RightAlignTopLeft = JustifiedLeft,
        LargeMenuEntry = JustifiedLeft,
        HORIZONTAL = JustifiedLeft,
        /// <summary>
        /// Here 1 | 8 gives 9, while Dropshadow below gives 2 | 8 = 10.
        /// </summary>
        DropShadow = JustifiedLeft | StyleOutline,
        Shadow = JustifiedLeft | StyleOutline,
        Dropshadow = JustifiedCentre | StyleOutline,
        BorderedText = JustifiedCentre | StyleOutline,
    } // end of TextProperties
} // end of namespace _Core
