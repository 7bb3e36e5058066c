namespace _Core {

    public enum FontType {
        Small,
        Medium,
        Large,
        HalloweenScreamSmall,
        HalloweenScreamLarge,
        PirateAdventureSmall,
        PirateAdventureLarge,

        XmasGameVerySmall,
        XmasGameSmall,
        XmasGameLarge,
        XmasGameVeryLarge,

        Horror,

        Debug
    }
} // end of namespace _Core
