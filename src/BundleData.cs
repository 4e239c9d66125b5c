// [ Module ]
//  - 각 에셋번들이 가지고 있어야 하는 정보
public class BundleData
{
    public int version = 0;
    public int size = 0;
    /// <summary>
    /// Names of bundles this one depends on; null until assigned.
    /// </summary>
    public string[] dep;
}
