public class EventBase {
    public EventKind type;   // the type of event
    public object userInfo;  // arbitrary event-specific data

    /// <summary>
    /// Events built without extra data have null userInfo, so readers must check.
    /// </summary>
    public EventBase(EventKind type) {
        this.type = type;
        this.userInfo = null;
    }

    public EventBase(EventKind type, object userInfo) {
        this.type = type;
        this.userInfo = userInfo;
    }
}
