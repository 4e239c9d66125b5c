using UnityEngine;

// 게임의 시간을 기준으로 깜빡임 효과를 제공하는 클래스.
// Update함수 안에서 유효

public class GameTimeFlicker
{
    private float flickedTime;
    private float flickSec;
    private bool isFlicked;

    public GameTimeFlicker()
    {
    }

    public void Init(float flipSec_p)
    {
        // The first flip happens one period after Init. Before Init, flickSec is 0, so every call
        // to IsFlickedAndRefresh toggles.
        flickedTime = GamePlay.time + flipSec_p;     // 타임이 시작하면 이 시간이 지났을 때 첫번째 깜빡임 조건 발생.
        isFlicked = false;
        ChangeFlickSec(flipSec_p);
    }

    /// <summary>
    /// 깜빡임 시간을 변경합니다.
    /// </summary>
    /// <param name="flipSec_p">깜빡이는 주기</param>
    public void ChangeFlickSec(float flipSec_p)
    {
        flickSec = flipSec_p;
    }

    /// <summary>
    /// 깜빡임 시간이 주기가 되었는지 물어보고 조건을 충족 했다면 다음 깜빡임을 위해 시간을 갱신합니다.
    /// </summary>
    public bool IsFlickedAndRefresh()
    {
        if (flickedTime <= GamePlay.time)
        {
            isFlicked = !isFlicked;
            // The next deadline counts from the current time, not from the missed one, so a late
            // frame delays every later flip.
            flickedTime = GamePlay.time + flickSec;
        }

        return isFlicked;
    }
}
