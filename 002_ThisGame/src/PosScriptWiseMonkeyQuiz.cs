/*
 * Two script-logic nodes that open or close the quiz through static WiseMonkeyLair_Quiz calls when
 * In runs; each Out getter returns true.
 */
using UnityEngine;

[NodePath( "Interfaces/ElevatorPanel" ), FriendlyName( "Open Wise Monkey Quiz" )]
public class PosScriptWMQuiz_Open : PosScriptLogic {
	[AlwaysReturnTrue]
	public bool Out {
		get { return true; }
	}

	public void In() {
        WiseMonkeyLair_Quiz.OpenQuiz();
	}
}

[NodePath( "Interfaces/ElevatorPanel" ), FriendlyName( "Close Wise Monkey Quiz" )]
public class PosScriptWMQuiz_Close : PosScriptLogic {
	[AlwaysReturnTrue]
	public bool Out {
		get { return true; }
	}

	public void In() {
        WiseMonkeyLair_Quiz.CloseQuiz();
	}
}
