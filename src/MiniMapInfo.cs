/*
 * Holds a minimap distance rate. Each SetDistanceRate call first moves the current rate into
 * lastDistanceRate, which stays 0 until the first call.
 */
using UnityEngine;

public class MiniMapInfo
{
    private float _distanceRate = 0;
    private float _lastDistanceRate = 0;

    public MiniMapInfo(float distanceRate_p)
    {
        this._distanceRate = distanceRate_p;
    }

    public float distanceRate { get => this._distanceRate; }
    public float lastDistanceRate { get => this._lastDistanceRate; }

    public void SetDistanceRate(float distanceRate_p)
    {
        this._lastDistanceRate = _distanceRate;
        this._distanceRate = distanceRate_p;
    }
}
