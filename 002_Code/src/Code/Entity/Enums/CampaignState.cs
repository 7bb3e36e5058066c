namespace _Core {

    public enum CampaignState {
        Uninitialised,
        InProgress,
        Won,
        Starved,
        Exited,
        PlayerWon = Won,
        PlayerDead = Starved,
        PlayerAborted = Exited,
        Finish = Exited
    } // end of enum CampaignState
} // end of namespace _Core
