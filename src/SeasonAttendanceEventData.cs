/*
 * Holds a season attendance event's progress, read from the same DAYS, RCVD and REWARDS keys in
 * the same way as AttendanceEventData. Counts absent or empty in the data stay 0. The outgoing
 * packet requests entry RCVD+1, and the tag switches to "N" whenever DAYS is greater than RCVD.
 */
using System.Collections.Generic;

public class SeasonAttendanceEventData : EventData
{
    private int _dayIndex;
    private int _recieveIndex;
    private List<AttendanceReward> _rewards;

    public SeasonAttendanceEventData(string eventId_p, P_Event event_p) : base(eventId_p, event_p)
    {
        if (event_p.ContainsKey("DAYS") && !string.IsNullOrEmpty(event_p["DAYS"]))
        {
            _dayIndex = Util.ParseInt(event_p["DAYS"]);
        }

        if (event_p.ContainsKey("RCVD") && !string.IsNullOrEmpty(event_p["RCVD"]))
        {
            _recieveIndex = Util.ParseInt(event_p["RCVD"]);
        }

        _rewards = new List<AttendanceReward>();
        if (event_p.ContainsKey("REWARDS") && !string.IsNullOrEmpty(event_p["REWARDS"]))
        {
            // Only the piece after the first '=' in each '&' entry reaches AttendanceReward; the
            // keys are ignored and string order is kept.
            string[] con = event_p["REWARDS"].Split('&');
            for (int i = 0; i < con.Length; i++)
            {
                string[] conSplit = con[i].Split('=');
                _rewards.Add(new AttendanceReward(conSplit[1]));
            }
        }
    }

    public int dayIndex
    {
        get { return _dayIndex; }
    }

    public int recieveIndex
    {
        get { return _recieveIndex; }
    }

    public List<AttendanceReward> rewards
    {
        get { return _rewards; }
    }

    public override ToS_EVENT CreateSendEventPacket()
    {
        ToS_EVENT event_p = base.CreateSendEventPacket();
        // Requests the reward after the last one received; e.g. RCVD 4 sends "5".
        event_p.eventVal = (_recieveIndex + 1).ToString();
        return event_p;
    }

    public override void MakeTag()
    {
        base.MakeTag();
        if (_dayIndex > _recieveIndex)
        {
            _tag = "N";
        }
    }
}
