using System.Net.Sockets;
using System.Net.NetworkInformation;

using UnityEngine;
using DataBase;
using protocol_inner;
using protocol_game;
using protocol_community;

/// <summary>
/// 모든 UIPanel의 base class, Lobby에서 불러올 수 있다. ! 모든 UIPanel은 반드시 이 Class를 상속받아야한다, UIPanel이 붙어있으면 정상적으로 Start Scale 이 되지 않기 때문에
/// RequireComponent를 통해 강제성을 부여한다.
/// </summary>
[RequireComponent(typeof(UIPanel))]
public class UIPanelBase : MonoBehaviour 
{
    public UICustomButton btnBack = null;

    public UIEffect uiEffectBackground;

    #region MonoBehaviour
    protected virtual void OnDestroy()
    {
        btnBack = null;
    }

    protected virtual void Start()
    {
        // The handler is wired only once here, so a btnBack assigned after Start gets no click
        // handler.
        if (btnBack != null) { btnBack.SetDelegateOnClick(OnClickBack); }
    }
    #endregion

    /// <summary>
    /// 뒤로가기 버튼 클릭 Event
    /// </summary>
    void OnClickBack(GameObject go)
    {
        Lobby.instance.GoBack();
    }

    /// <summary>
    /// 오픈할때 호출 될 함수, 여러 UIPanel 중 선택해서 오픈한다.
    /// </summary>
    protected void Open()
    {
        // 부모 컴포넌트를 설정해주고 Lobby의 main 카메라를 가져와 초기화 해준다.
        transform.parent = Lobby.instance.lobbyMainCamera.transform;
        // Setting transform.parent keeps the world position and scale, so the local values are
        // reset to sit exactly on the camera.
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;

        // 해당 gameobject 적용
        gameObject.SetActive(true);

        // 백그라운드 이펙트
        if (uiEffectBackground != null)
        {
            // Init runs before StartEffect on every Open, so reopening starts the effect again.
            uiEffectBackground.Init();
            uiEffectBackground.StartEffect(true);
        }
    }

    /// <summary>
    /// 닫을때 호출 될 함수, gameobject를 직접 close해준다
    /// </summary>
    public virtual void Close()
    {
        // The panel is only deactivated and stays parented to the camera, so Open can reuse it.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// UIPanel의 Info를 새로고침 할때 사용한다
    /// </summary>
    public virtual void RefreshPanel()
    {
    }

    /// <summary>
    /// UIPanel의 보편적인 Camera를 가져와준다 , 보통 UIPanel을 카메라의 자식으로 붙이지 않았을때 사용한다.
    /// </summary>
    public Camera GetCamera()
    {
        return Lobby.instance.lobbyMainCamera;
    }
}
