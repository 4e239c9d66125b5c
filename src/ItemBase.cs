using UnityEngine;

public class ItemBase : FieldObject{

	protected FieldHitBox hitbox;
	protected float hitDistance = 1f;

	Vector3 scaleVec = new Vector3(1f,1f,1f);

	public ItemBase(){

	}

	protected void Init(){
		base.Init();
		// The first Init creates the hit box; later calls keep it and reset its range.
		if(hitbox == null){
			hitbox = new FieldHitBox();
		}else{
			hitbox.SetBoxRange(-1f,1f,1f,-1f);
		}
		scaleVec.x = 1f; scaleVec.y = 1f; scaleVec.z = 1f;

		RenderScale();
	}

	public bool IsHitDistance(float targetPosX_p, float targetPosY_p){
		// Inclusive: a target exactly 1 unit away counts as a hit with the default radius.
		if(GetDistance(GetX(),GetY(),targetPosX_p, targetPosY_p) <= hitDistance){
			return true;
		}
		return false;
	}

	protected float GetDistance(float startX_p, float startY_p, float endX_p, float endY_p){
		return Mathf.Sqrt((endX_p - startX_p)*(endX_p - startX_p) + (endY_p - startY_p)*(endY_p - startY_p));
	}

	protected float GetScaleX(){
		return scaleVec.x;
	}
	protected float GetScaleY(){
		return scaleVec.y;
	}

	protected void SetScaleX(float scaleX_p){
		scaleVec.x = scaleX_p;
	}
	protected void SetScaleY(float scaleY_p){
		scaleVec.y = scaleY_p;
	}
	protected void SetScaleZ(float scaleZ_p){
		scaleVec.z = scaleZ_p;
	}

	protected void RenderScale(){
		gameObject.transform.localScale = scaleVec;
	}
}
