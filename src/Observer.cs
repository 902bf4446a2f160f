/*
 * Base class for event listeners. Update sends each Subject event, with its parameter table, to
 * the matching virtual handler. Subclasses override only the handlers they need; the others do
 * nothing.
 */
using System.Collections;
using UnityEngine;

// Observerパターン
public class Observer
{
	// イベント実行
	public void Update(Subject.SubjectEvent e, Hashtable p)
	{
		// An event value not listed here is ignored.
		switch(e) {
		case Subject.SubjectEvent.CHANGE_SCENE:
			UpdateChangeScene(p);
			break;
		case Subject.SubjectEvent.ACTIVATE_SCENE:
			UpdateActivateScene(p);
			break;
		case Subject.SubjectEvent.LOGIN:
			UpdateLogin(p);
			break;
		case Subject.SubjectEvent.CHANGE_DATA:
			UpdateChangeData(p);
			break;
		case Subject.SubjectEvent.CHANGE_MASTER_DATA:
			UpdateChangeMasterData(p);
			break;
		case Subject.SubjectEvent.CHANGE_FRIEND_DATA:
			UpdateChangeFriendData(p);
			break;
		case Subject.SubjectEvent.GET_RESPONSE:
			UpdateGetResponse(p);
			break;
		}
	}

	protected virtual void UpdateGetResponse(Hashtable p) {}
	protected virtual void UpdateChangeFriendData(Hashtable p) {}
	protected virtual void UpdateChangeScene(Hashtable p) {}
	protected virtual void UpdateActivateScene(Hashtable p) {}
	protected virtual void UpdateLogin(Hashtable p) {}
	protected virtual void UpdateChangeData(Hashtable p) {}
	protected virtual void UpdateChangeMasterData(Hashtable p) {}
}
