namespace NorbeRel {
    /// <summary>
    /// Where an ad is asked for; ToString() is the ad position sent to the ad back end, so the
    /// spelling stays.
    /// </summary>
    public enum AdRequestFrom
    {
        splash,
        banner,
        main_page,
        click_continue,
        get_on_bus,
        get_off_bus,
        click_revieve,
        click_restart,
        open_garage,
        click_setting,
        offline_reward,
        garage_unlock,
        click_garage_money,
        click_double_reward
    }
}
