/*
 * Parses an attendance event's server fields: DAYS and RCVD into two counters that stay 0 when
 * absent or empty, and REWARDS into an ordered reward list. The outgoing packet asks for entry
 * RCVD+1, and the tag becomes "N" while DAYS exceeds RCVD.
 */
using System.Collections.Generic;

public class AttendanceEventData : EventData
{
    private int _dayIndex;
    private int _recieveIndex;
    private List<AttendanceReward> _rewards;

    public AttendanceEventData(string eventId_p, P_Event event_p) : base(eventId_p, event_p)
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
            // Each '&' entry passes only its text after the first '=' to AttendanceReward, so
            // "a=x&b=y" yields rewards built from "x" then "y"; the list follows string order, not
            // the keys.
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
        event_p.eventVal = (_recieveIndex + 1).ToString();
        return event_p;
    }

    public override void MakeTag()
    {
        base.MakeTag();
        // Runs after base.MakeTag so "N" replaces the base tag; e.g. DAYS 3 with RCVD 2 gives "N",
        // while DAYS 2 with RCVD 2 keeps the base tag.
        if (_dayIndex > _recieveIndex)
        {
            _tag = "N";
        }
    }
}
