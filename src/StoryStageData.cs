/// <summary>
/// The player's record on one story stage.
/// </summary>
public class StoryStageData
{
	string _stageId;
	string _grade;
	long _bestScore;

	public StoryStageData(P_StoryNormal data_p)
	{
		_stageId = data_p.stageId;
		// A null grade becomes empty, so isClear can test the length without a null check and
		// reads false for a stage that has no grade yet.
		_grade = data_p.grade ?? string.Empty;
		_bestScore = data_p.bestScore;
	}

	public string stageId { get { return _stageId; } }
	public string grade { get { return _grade; } }
	public long bestScore { get { return _bestScore; } }
	public bool isClear { get { return _grade.Length > 0; } }
}
