/*
 * A boss-fight projectile whose power sets its size and square hitbox. Init places it with a
 * type-specific offset and fireball effect, and Refresh, called with a player, moves and draws it
 * and then runs the collision path for its type. Skill and fight-phase bullets damage the boss.
 * Reflect bullets hit the player or trade power with an overlapping player bullet. A bullet whose
 * power falls to zero or below, or that lands a hit, spawns an effect and deactivates itself.
 */
using UnityEngine;

public class BossEBullet : FieldObject
{
    public enum Type
    {
        None,

        BossESkill,
        BossEFightPhase,
        BossEReflect
    }

    public GameObject[] effects;

    private const int BULLET_EFFECT_INDEX_FIREBALL = 0;

    private const float HITBOX_PIVOT_SKILL = 1f;

    public FieldHitBox hitbox = new FieldHitBox();

    private Type bulletType;
    private float power;
    
    private float startPosX;
    private float startPosY;

    private float changeScale;

    private float lastPower;

    private Vector3 BossEFightPhaseDamagePos = new Vector3(190, 0, 0);

    /// <summary>
    /// True only for BossESkill and BossEFightPhase, the types that RefreshESkill tests against the
    /// boss; None and BossEReflect return false.
    /// </summary>
    public bool IsHavePlayer()
    {
        switch (bulletType) {

        case Type.BossESkill:
        case Type.BossEFightPhase:
            return true;

        default:
            return false;
        }
    }

    public float GetPower()
    {
        return this.power;
    }

    /// <summary>
    /// A negative power_p is how bullets weaken each other. For example, 12 plus -9 gives 3, which
    /// is raised to the floor of 5 (scale 0.5). 12 plus -12 gives 0, which deactivates the bullet,
    /// though it is still rescaled.
    /// </summary>
    public void AddPower( float power_p )
    {
        this.power += power_p;

        if (this.power <= 0) {
            SetActive(false);
        }
        else if (this.power < 5) {
            this.power = 5;
        }

        ChangeScaleByPower();
    }
    
    /// <summary>
    /// The scale is piecewise linear and continuous at each boundary: 5 gives 0.5, 10 gives 1.0,
    /// and 100 gives 1 + 90 * 0.017 = 2.53, where the last branch starts. For example, power 50
    /// gives 1 + 40 * 0.017 = 1.68.
    /// </summary>
    private void ChangeScaleByPower()
    {
        if (this.power <= 5) {
            this.changeScale = 0.5f;
        }
        else if ( this.power <= 10 ) {
            this.changeScale = 0.5f + (this.power - 5) * 0.1f;
        } else if ( this.power <= 100 ) {
            this.changeScale = 1f + (this.power - 10) * 0.017f;
        } else {
            this.changeScale = 2.53f + (this.power - 100) * 0.008f;
        }

        transform.localScale = GamePlay.vec3One * this.changeScale;

        switch (this.bulletType) {

        case Type.BossESkill:
        case Type.BossEReflect:
        case Type.BossEFightPhase:
            // The hitbox is a square spanning -scale to +scale on both axes. A None bullet keeps
            // its previous box.
            hitbox.SetBoxRange(-1 * this.changeScale, 1 * this.changeScale, 1f * this.changeScale, -1f * this.changeScale);
            break;
        }
    }

    /// <summary>
    /// With power_p at 0 (the default), neither scale nor hitbox is recomputed. Any type other than
    /// None needs effects[0] to exist.
    /// </summary>
    public void Init( Type bulletType_p, float x_p, float y_p, float dx_p, float power_p = 0)
    {
        Init();

        this.bulletType = bulletType_p;
        this.power = power_p;
        if (power > 0) {
            ChangeScaleByPower();
        }

        // Reset here so BossEReflect and None spawn exactly at (x_p, y_p).
        this.startPosX = 0;
        this.startPosY = 0;

        // All effects are hidden first, so only the one enabled by the switch below stays visible.
        for (int i = 0; i < this.effects.Length;i++) {
            this.effects[i].SetActive(false);
        }

        switch( this.bulletType ) {

        case Type.BossESkill:
            this.startPosX = 8f;
            this.startPosY = 4.5f;
            this.effects[BULLET_EFFECT_INDEX_FIREBALL].SetActive(true);
            break;

        case Type.BossEReflect:
            this.effects[BULLET_EFFECT_INDEX_FIREBALL].SetActive(true);
            break;

        case Type.BossEFightPhase:
            this.startPosX = 8f;
            this.startPosY = 4.5f;
            this.effects[BULLET_EFFECT_INDEX_FIREBALL].SetActive(true);
            break;
        }

        // Skill and fight-phase bullets appear 8 right and 4.5 up from the given point.
        SetX(x_p + this.startPosX);
        SetY(y_p + this.startPosY);
        SetMoveDx(dx_p);

        SetLand();
        SetAngle(0);
    }

    public void Refresh( Player player_p )
    {
        RefreshMovingDatas();
        RenderPos();

        // Refreshed after movement so this frame's collision tests use the current position.
        this.hitbox.RefreshData(GetX(), GetY(), 0);

        switch( this.bulletType ) {

        case Type.BossESkill:
        case Type.BossEFightPhase:
            RefreshESkill();
            break;

        case Type.BossEReflect:
            RefreshRefelctSkill(player_p);
            break;
        }
    }

    private void RefreshESkill()
    {
        // With no boss returned, the bullet just keeps flying.
        BossCommon bossCommon = GameObjectManager.instance.GetBoss();

        if (bossCommon != null) {

            bossCommon.RefreshHitBox();

            if (this.hitbox.IsHit(bossCommon.hitbox)) {
                bossCommon.Damage(this.power);
                // Only fight-phase hits show the damage number, rounded to an int, at a fixed
                // screen position.
                if (this.bulletType == Type.BossEFightPhase) {
                    UIGamePlayBase.instance.uiCommon.SetEtcText(Mathf.RoundToInt(this.power), this.BossEFightPhaseDamagePos, true);
                }
                OnHitAndFollow((float)GamePlay.PossitionDepth.BulletOnBoss);
            }
        }
    }

    private void RefreshRefelctSkill(Player player_p)
    {
        // The player's hitbox is refreshed before the overlap test.
        player_p.RefreshHitBox();

        if (player_p.hitbox.IsHit(this.hitbox)) {
            GameObjectManager.instance.GetBoss().DamagePlayer(-5);
            OnHitAndFollow(0);
        }

        // Besides the player, an overlapping player-side bullet is looked up, and the two trade
        // power.
        BossEBullet hitedBullet = GameObjectManager.instance.GetHitPlayerBossEBullet(this.hitbox);

        if (hitedBullet != null) {
            this.ExchangeDamageWithBullet( hitedBullet, this.hitbox );
        }
    }

    private void ExchangeDamageWithBullet( BossEBullet bullet, FieldHitBox causeHitbox )
    {
        // Own power is cached because AddPower below changes this.power before the other bullet is
        // reduced. For example, this 20 and other 12 leave this at 8 and the other at -8, which
        // deactivates it. Equal powers leave both at 0, so both deactivate.
        this.lastPower = this.power;

        if (bullet.GetPower() == this.lastPower) {
            //마주쳤을 경우
            GameGlobalEffect effect = GameGlobalEffectManager.instance.StartModeEffect(
                GameGlobalEffectManager.Index.GGEffectTroughAttackResult,
                ( bullet.GetX() + GetX() + causeHitbox.GetBaseCenterX() ) / 2,
                ( bullet.GetY() + GetY() + causeHitbox.GetBaseCenterY() ) / 2);

            if (effect != null) {
                effect.transform.localScale = bullet.transform.localScale;
                effect.SetZ((int)GamePlay.PossitionDepth.EffectOverUI);
            }

        } else if( bullet.GetPower() > this.lastPower ) {

            //상대의 공격을 튕겨냈을 경우
            GameGlobalEffect effect = GameGlobalEffectManager.instance.StartModeEffect(
                GameGlobalEffectManager.Index.GGEffectTroughAttackResult,
                bullet.GetX(), bullet.GetY());

            // When the other bullet is stronger, the effect starts on it and travels with its
            // velocity.
            if (effect != null) {
                effect.SetMoving(bullet.GetMoveDx(), bullet.GetMoveDy());
                effect.SetZ((int)GamePlay.PossitionDepth.EffectOverUI);
                effect.transform.localScale = this.transform.localScale; 
            }

        }
        else if (bullet.GetPower() < this.lastPower) {

            //상대의 공격을 튕겼을 경우

            GameGlobalEffect effect = GameGlobalEffectManager.instance.StartModeEffect(
                GameGlobalEffectManager.Index.GGEffectTroughAttackResult,
                GetX() + causeHitbox.GetBaseCenterX(), GetY() + causeHitbox.GetBaseCenterY() );

            // When this bullet is stronger, the effect sits at this bullet's hitbox centre and
            // takes its angle.
            if (effect != null) {
                effect.SetAngle(GetAngle());
                effect.SetZ((int)GamePlay.PossitionDepth.EffectOverUI);
                effect.transform.localScale = bullet.transform.localScale;
            }
        } 

        AddPower(-bullet.GetPower());
        bullet.AddPower(-this.lastPower);
    }

    private void OnHitAndFollow( float z_p )
    {
        GameGlobalEffect effect = GameGlobalEffectManager.instance.StartEffect(
                            GameGlobalEffectManager.Index.GGEffectBossEBulletMissing,
                            GetX(), GetY());

        if (effect != null) {
            // The effect drifts horizontally at the first player's horizontal speed, at the given
            // depth and this bullet's scale, before the bullet deactivates.
            effect.SetMoving(GamePlay.instance.players[0].GetMoveDx(), 0);
            effect.SetZ(z_p);
            effect.transform.localScale = this.transform.localScale;
        }
        SetActive(false);        
    }
}
