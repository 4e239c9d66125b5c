/*
 * Builds up to three tiered purchase offers from an event's key/value data.
 * ChampionshipPackageEventData looks up the BRONZE_PRD, SILVER_PRD and GOLD_PRD product strings
 * and their BRONZE, SILVER and GOLD state strings, then hands each pair to ChampionshipPackage.
 * That class parses the product string into an id, a price and reward lists, and the state string
 * into lock, purchase and expiry flags plus a deadline. IsPossibleToPurchase combines the flags,
 * and GetMinimumLeftSec uses it to pick the earliest deadline among the silver and gold offers
 * still on sale.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChampionshipPackage
{
    private string _productId;
    private string _priceText;
    private string _priceType;
    private List<string> _rewardTypes;
    private List<int> _rewardCounts;
    private bool _isLocked;
    private bool _isPurchased;
    private bool _isExpired;
    /// <summary>
    /// Not a countdown: holds the realtimeSinceStartup second at which the offer ends, and is set
    /// only by a LEFTSEC state.
    /// </summary>
    private int _leftSec;

    public ChampionshipPackage(string data_p, string stateData_p)
    {
        // Sets every field first, so a key missing from the data leaves an empty string, an empty
        // list, false or 0 rather than null.
        Init();

        if (!string.IsNullOrEmpty(data_p))
        {
            // Product data is '|'-separated KEY=VALUE pairs; pairs without '=' and unknown keys
            // are skipped, and any text after a second '=' in a pair is dropped.
            string[] datas = data_p.Split('|');
            for (int i = 0; i < datas.Length; i++)
            {
                string[] data = datas[i].Split('=');
                if (data.Length > 1)
                {
                    switch (data[0])
                    {
                        case "ID":
                            _productId = data[1];
                            break;
                        case "PRICE":
                            // The PRICE value is read as X:TYPE#TEXT with X ignored; e.g. "k:T#9"
                            // gives type "T" and text "9". Without both ':' and '#', the price
                            // stays empty.
                            string[] price = data[1].Split(':');
                            if (price.Length > 1)
                            {
                                string[] priceValue = price[1].Split('#');
                                if (priceValue.Length > 1)
                                {
                                    _priceType = priceValue[0];
                                    _priceText = priceValue[1];
                                }
                            }
                            break;
                        case "PACKAGE":
                            // The PACKAGE value is ','-separated TYPE:COUNT items kept in two
                            // parallel lists; items lacking ':' are skipped for both lists, so
                            // index i of rewardTypes matches index i of rewardCounts.
                            string[] packages = data[1].Split(',');
                            for (int j = 0; j < packages.Length; j++)
                            {
                                string[] package = packages[j].Split(':');
                                if (package.Length > 1)
                                {
                                    _rewardTypes.Add(package[0]);
                                    _rewardCounts.Add(Util.ParseInt(package[1]));
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        if (!string.IsNullOrEmpty(stateData_p))
        {
            // Only the first ':'-separated token selects the state, so at most one flag is set; an
            // unknown state leaves the offer purchasable.
            string[] stateData = stateData_p.Split(':');
            switch (stateData[0])
            {
                case "PURCHASED":
                    _isPurchased = true;
                    break;
                case "LOCKED":
                    _isLocked = true;
                    break;
                case "EXPIRED":
                    _isExpired = true;
                    break;
                case "LEFTSEC":
                    if (stateData.Length > 1)
                    {
                        int leftSec = Util.ParseInt(stateData[1]);
                        // A negative remainder marks the offer expired. Otherwise the remainder
                        // becomes a deadline by adding the whole seconds since startup; e.g.
                        // LEFTSEC:300 parsed at 12.7 s stores 312.
                        if (leftSec < 0)
                        {
                            _isExpired = true;
                        }
                        else
                        {
                            _leftSec = leftSec + (int)Time.realtimeSinceStartup;
                        }
                    }
                    break;
                default:
                    break;
            }
        }
    }

    public string productId
    {
        get { return _productId; }
    }

    public string priceText
    {
        get { return _priceText; }
    }

    public string priceType
    {
        get { return _priceType; }
    }

    public List<string> rewardTypes
    {
        get { return _rewardTypes; }
    }

    public List<int> rewardCounts
    {
        get { return _rewardCounts; }
    }

    public bool isLocked
    {
        get { return _isLocked; }
    }

    public bool isPurchased
    {
        get { return _isPurchased; }
    }

    public bool isExpired
    {
        get { return _isExpired; }
    }

    public int leftSec
    {
        get { return _leftSec; }
    }

    /// <summary>
    /// True only when the state named none of LOCKED, PURCHASED or EXPIRED; a LEFTSEC deadline that
    /// has already passed is not checked here.
    /// </summary>
    public bool IsPossibleToPurchase()
    {
        return !_isLocked && !_isPurchased && !_isExpired;
    }

    private void Init()
    {
        _productId = string.Empty;
        _priceText = string.Empty;
        _priceType = string.Empty;
        _rewardTypes = new List<string>();
        _rewardCounts = new List<int>();
        _isLocked = false;
        _isPurchased = false;
        _isExpired = false;
        _leftSec = 0;
    }
}

public class ChampionshipPackageEventData : EventData
{
    /// <summary>
    /// Event keys for each tier's product string, reused as the keys of championshipPackages.
    /// </summary>
    public const string BRONZE_PRD = "BRONZE_PRD";
    public const string SILVER_PRD = "SILVER_PRD";
    public const string GOLD_PRD = "GOLD_PRD";

    private const string BRONZE_STATE = "BRONZE";
    private const string SILVER_STATE = "SILVER";
    private const string GOLD_STATE = "GOLD";

    private Dictionary<string, ChampionshipPackage> _championshipPackages;

    public ChampionshipPackageEventData(string eventId_p, P_Event event_p) : base(eventId_p, event_p)
    {
        _isShopEvent = true;
        _championshipPackages = new Dictionary<string, ChampionshipPackage>();

        // A tier is added only when its product string is present and non-empty. A missing state
        // key is passed as empty, which leaves that tier purchasable with leftSec 0.
        if (event_p.ContainsKey(BRONZE_PRD) && !string.IsNullOrEmpty(event_p[BRONZE_PRD]))
        {
            if (event_p.ContainsKey(BRONZE_STATE))
            {
                _championshipPackages[BRONZE_PRD] = new ChampionshipPackage(event_p[BRONZE_PRD], event_p[BRONZE_STATE]);
            }
            else
            {
                _championshipPackages[BRONZE_PRD] = new ChampionshipPackage(event_p[BRONZE_PRD], string.Empty);
            }
        }

        if (event_p.ContainsKey(SILVER_PRD) && !string.IsNullOrEmpty(event_p[SILVER_PRD]))
        {
            if (event_p.ContainsKey(SILVER_STATE))
            {
                _championshipPackages[SILVER_PRD] = new ChampionshipPackage(event_p[SILVER_PRD], event_p[SILVER_STATE]);
            }
            else
            {
                _championshipPackages[SILVER_PRD] = new ChampionshipPackage(event_p[SILVER_PRD], string.Empty);
            }
        }

        if (event_p.ContainsKey(GOLD_PRD) && !string.IsNullOrEmpty(event_p[GOLD_PRD]))
        {
            if (event_p.ContainsKey(GOLD_STATE))
            {
                _championshipPackages[GOLD_PRD] = new ChampionshipPackage(event_p[GOLD_PRD], event_p[GOLD_STATE]);
            }
            else
            {
                _championshipPackages[GOLD_PRD] = new ChampionshipPackage(event_p[GOLD_PRD], string.Empty);
            }
        }
    }

    public Dictionary<string, ChampionshipPackage> championshipPackages
    {
        get { return _championshipPackages; }
    }

    /// <summary>
    /// Returns the earlier of the silver and gold deadlines, counting only tiers that are
    /// purchasable and have a positive deadline, or 0 when neither qualifies; bronze is never
    /// considered. E.g. silver 500 and gold 320 give 320, and silver 500 with gold locked gives
    /// 500.
    /// </summary>
    public int GetMinimumLeftSec()
    {
        int silverLeftSec = 0;
        int goldLeftSec = 0;

        if (_championshipPackages != null)
        {
            if (_championshipPackages.ContainsKey(SILVER_PRD) && _championshipPackages[SILVER_PRD].IsPossibleToPurchase())
            {
                silverLeftSec = _championshipPackages[SILVER_PRD].leftSec;
            }
            if (_championshipPackages.ContainsKey(GOLD_PRD) && _championshipPackages[GOLD_PRD].IsPossibleToPurchase())
            {
                goldLeftSec = _championshipPackages[GOLD_PRD].leftSec;
            }
        }

        if (silverLeftSec > 0 && goldLeftSec > 0)
        {
            return Mathf.Min(silverLeftSec, goldLeftSec);
        }
        else if (silverLeftSec > 0 && goldLeftSec <= 0)
        {
            return silverLeftSec;
        }
        else if (silverLeftSec <= 0 && goldLeftSec > 0)
        {
            return goldLeftSec;
        }
        else
        {
            return 0;
        }
    }
}
