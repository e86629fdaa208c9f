namespace NorbeRel {
    /// <summary>
    /// How a rewarded video ended, as AdLoadMask reports it.
    /// </summary>
    public enum CallbackValue
    {
        AdRewarded,
        AdClosed,
        AdError,
        AdCancel
    }
}
