/*
 * Turns a currency kind and a size index into a coin's point value, its display scale and the
 * scale of its pickup effect, stored as public fields set once in the constructor.
 */
using UnityEngine;

public class BounceCoinData {

    public const string GOLD = "GOLD";
    public const string RUBY = "RUBY";
    public const string CRYSTAL = "CRYSTAL";

    public const int COIN_TYPE_SMALL = 0;
    public const int COIN_TYPE_MEDIUM = 1;
    public const int COIN_TYPE_LARGE = 2;

    const int SMALL_COIN_VALUE = 1;
    const int MEDIUM_COIN_VALUE = 10;
    const int LARGE_COIN_VALUE = 100;

    const float SMALL_COIN_SCALE = 0.35f;
    const float MEDIUM_COIN_SCALE = 0.5f;
    const float LARGE_COIN_SCALE = 0.7f;

    const float SMALL_COIN_EFFECT_SCALE = 1.0f;
    const float MEDIUM_COIN_EFFECT_SCALE = 1.5f;
    const float LARGE_COIN_EFFECT_SCALE = 2.0f;

    public string type;
    public int coinValue;
    public float coinScale;
    public float acquireEffectScale;

    /// <summary>
    /// Only GOLD looks at coinType_p; for example GOLD with COIN_TYPE_LARGE gives coinValue 100,
    /// coinScale 0.7 and acquireEffectScale 2.0. A GOLD coin with a size index outside 0 to 2
    /// matches no case and keeps the default zeros.
    /// </summary>
    public BounceCoinData(string type_p, int coinType_p) {
        type = type_p;

        if(type_p == GOLD) {
            switch(coinType_p) {
                case COIN_TYPE_SMALL:
                    coinValue = SMALL_COIN_VALUE;
                    coinScale = SMALL_COIN_SCALE;
                    acquireEffectScale = SMALL_COIN_EFFECT_SCALE;
                    break;
                case COIN_TYPE_MEDIUM:
                    coinValue = MEDIUM_COIN_VALUE;
                    coinScale = MEDIUM_COIN_SCALE;
                    acquireEffectScale = MEDIUM_COIN_EFFECT_SCALE;
                    break;
                case COIN_TYPE_LARGE:
                    coinValue = LARGE_COIN_VALUE;
                    coinScale = LARGE_COIN_SCALE;
                    acquireEffectScale = LARGE_COIN_EFFECT_SCALE;
                    break;
            }
        } else {
            // Any non-GOLD kind, RUBY or CRYSTAL alike, is worth 1 and drawn at the medium scales,
            // whatever size index was passed.
            coinValue = SMALL_COIN_VALUE;
            coinScale = MEDIUM_COIN_SCALE;
            acquireEffectScale = MEDIUM_COIN_EFFECT_SCALE;
        }
    }
}
