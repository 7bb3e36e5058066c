namespace _Core {

    public enum CampaignState {
        Uninitialised,
        InProgress,
        Won,
        Starved,
        Exited
    } // end of enum CampaignState
} // end of namespace _Core
