using UnityEngine;
using System.Collections;


// 지정된 시간 동안 시간의 경과에 따른 보정값을 제공한다.
// Update함수 안에서 유효

public class GameTimeObject
{
	private float	startTime;
	private float	endTime;
	private float	totalSec;

	private float	startValue;	
	private float	endValue;	
	private float	totalValue;	

    public GameTimeObject()
    {
    }


    /// <summary>
    /// 전체 시간을 설정하고 타이머를 시작합니다.
    /// </summary>
    /// <param name="totalSec_p">전체 시간</param>
	public void StartTime( float totalSec_p, float totalMovingValue_p = 1f, float startValue_p = 0f )
	{
		totalSec		= totalSec_p; 
		totalValue		= totalMovingValue_p;
		startTime		= GamePlay.time;
		// For example, StartTime(5, 100, 100) at time 10 gives endTime 15 and endValue 200.
		endTime			= startTime + totalSec; 
		startValue		= startValue_p;
		endValue		= startValue + totalValue; 
	}

    /// <summary>
    /// 전체 시간을 설정하고 코루틴으로 호출합니다.
    /// </summary>
    public System.Collections.IEnumerator StartTimeCoroutine(float totalSec_p, float totalMovingValue_p = 1f, float startValue_p = 0f)
    {
        totalSec = totalSec_p;
        totalValue = totalMovingValue_p;
        startTime = GamePlay.time;
        endTime = startTime + totalSec;
        startValue = startValue_p;
        endValue = startValue + totalValue;

        // This sets the same fields as StartTime, then yields once per frame until IsEndTime is
        // true.
        while (!IsEndTime())
        {
            yield return null;
        }
    }

	/// <summary>
	/// 타이머를 시간이 끝난 상황으로 바로 전환시킵니다.
	/// </summary>
	public void EndTime()
	{
		// The timer ends at once, so the value getters return endValue and GetTimeRate returns 1.
		// totalSec is left as it was.
		endTime		= GamePlay.time; 
	}


	/// <summary>
	/// 시간이 끝났는지 체크합니다.
	/// </summary>
	public bool IsEndTime()
	{
		return GamePlay.time >= endTime;
	}

	/// <summary>
	/// 현재 시간의 진행상황을 quotient 형태( 0.0 ~ 1.0 ) 로 반환합니다.
	/// </summary>
	public float GetTimeRate()
	{
		// With totalSec 0 or below, endTime is not after startTime, so this returns 1 before the
		// division below can divide by zero.
		if( IsEndTime() )
		{
			return 1f;
		} 
		return ((float)(GamePlay.time - startTime)) / totalSec;
	}


	/// <summary>
	/// 시작 시간이 지난 후의 경과 시간을 반환합니다.
	/// </summary>
	public float GetElapsedSec()
	{
		// After the end this returns 0, not the full duration.
		if( IsEndTime() )
		{
			return 0f;
		} 
		return ((float)(GamePlay.time - startTime));
	}


	/// <summary>
	/// startValue 부터 endValue 까지 선형 증가하는 값을 시간의 경과에 따라 계산한다. 
	/// 시간이 끝나면 endValue 를 반환한다.
	/// Example) StartTime(5, 100, 100) 대입 시
	/// 0초 후 : 100, 1초 후 : 120, 2초 후 : 140, 3초 후 : 160,  4초 후 : 180, 5초 후 : 200
	/// </summary>
	public float GetLinearValue()
    {
		if( IsEndTime() )
		{			
			return endValue; 
		} 
		return Mathf.Lerp( startValue, endValue, GetTimeRate() );
	}


	/// <summary>
    /// Apply ease in based on time
	/// </summary>
	public float GetEaseInValue( float easeValue_p = 1f )
	{
		if( IsEndTime() )
		{			
			return endValue; 
		} 
        // MathDatas gets the elapsed seconds, startValue, the change totalValue (not endValue),
        // easeValue_p and the duration.
        return MathDatas.easeIn((float)( GamePlay.time - startTime), startValue, totalValue, easeValue_p, totalSec);
	}


	/// <summary>
    /// Apply ease out based on time
	/// </summary>
	public float GetEaseOutValue( float easeValue_p = 1f )
	{
		if( IsEndTime() )
		{			
			return endValue; 
		} 
        return MathDatas.easeOut((float)(GamePlay.time - startTime), startValue, totalValue, easeValue_p, totalSec);
	}


	/// <summary>
    /// Apply ease in and easeout based on time
	/// </summary>
	public float GetEaseInOutValue( float easeValue_p )
	{
		if( IsEndTime() )
		{			
			return endValue; 
		} 
		return MathDatas.easeInOut((float)( GamePlay.time - startTime), startValue, totalValue, easeValue_p, totalSec);
	}


    /// <summary>
    /// 시작 시간을 반환합니다.
    /// </summary>
    public float GetStartTime()
    {
        return startTime;
    }


    /// <summary>
    /// 정지 시간을 반환합니다.
    /// </summary>
    public float GetEndTime()
    {
        return endTime;
    }


    /// <summary>
    /// 타이머에 설정된 시간을 반환합니다.
    /// </summary>
    public float GetTotalSec()
    {
        return totalSec;
    }


	/// <summary>
	/// 타이머의 시간을 늘립니다.
	/// </summary>
	/// <param name="extensionSec_p">추가시키는 시간</param>
	public void TimeExtension( float extensionSec_p )
	{
		totalSec	 += extensionSec_p;
		// endTime is recomputed from startTime. A negative value shortens the timer, and a call
		// made after EndTime brings the old end back.
		endTime			= startTime + totalSec;
	}


    /// <summary>
    /// 타이머를 다시 초기화 합니다.
    /// </summary>
    public void RestartTime( float totalSec_p = -1f )
    {
        // The default -1, or any value of 0 or below, keeps the previous duration. startValue and
        // totalValue always stay as they were.
        if( totalSec_p > 0.0f )
        {
            totalSec = totalSec_p;
        }

	    startTime		= GamePlay.time;
	    endTime			= startTime + totalSec; 
    }
}
