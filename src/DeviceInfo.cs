/*
 * Plain data holder of device description strings, with no methods.
 */
using UnityEngine;
using PandoraBox;

public class DeviceInfo
{
	public string AdvertisingId;
	public string Language;
	public string Model;
	public string Country;
	public string AndroidVersion;
};
