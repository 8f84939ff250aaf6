namespace Velneto.RetailPlatform.Analytics
{
    /// <summary>
    /// Usage tracking of the kiosk application: screens viewed and events, by application id.
    /// </summary>
    public interface IAnalytics
    {
        void TrackView(string appId, string viewId);

        void TrackEvent(string appId, string viewId, string category, string actor, string action);

        void TrackEvent<T>(string appId, string viewId, string category, string actor, string action, T value);
    }
}
