/*
 * Reads timed schedules from DataManager, keyed by type, and decides which entry is active against
 * the elapsed-time counter of TimeManager. An entry is active when start <= now < end, and
 * GetValidScheduleList returns the first such entry in list order. GetInterval turns the end of an
 * entry into a Japanese remaining-time label. OnTick uses this to keep the COMPOSITE row of the
 * unit scene list current.
 */
using UnityEngine;
using System.Collections;

public class Schedule {
	public static bool Exist(string type){
		return DataManager.Instance.schedules.Contains(type);
	}


	/// <summary>
	/// The stored values must be boxed ints, because unboxing any other numeric type throws
	/// InvalidCastException.
	/// </summary>
	static int GetStart(IDictionary data){
		return (int)data["start"];
	}


	static int GetEnd(IDictionary data){
		return (int)data["end"];
	}


	public static string GetEnd2(IDictionary data){
		return data["end2"].ToString();
	}


	public static string GetComment(IDictionary data){
		return data["comment"].ToString();
	}


	public static string GetInterval(IDictionary data){
		return GetIntervalForTime(GetEnd(data));
	}


	public static string GetIntervalForTime(int time){
		return GetIntervalToString(time - TimeManager.Instance.Elapsed());
	}


	/// <summary>
	/// Treats the value as seconds and shows the largest whole unit. For example, 90000 gives 1
	/// day, 7200 gives 2 hours and 3000 gives 50 minutes; above 100 days the label is empty.
	/// </summary>
	static string GetIntervalToString(int time){
		int days = time / 60 / 60 / 24;

		if( days > 100 ){
			return string.Empty;
		}

		if( days > 0 ){
			return "あと" + days + "日";
		}
		int hours = time / 60 / 60;
		if( hours > 0 ){
			return "あと" + hours + "時間";
		}
		
		int min = time / 60;
		return "あと" + min + "分";
	}


	public static IList GetSchedule(string type){
		return (IList)DataManager.Instance.schedules[type];
	}


	public static bool IsValidSchedule(IDictionary data){
		int start = GetStart(data);
		int end = GetEnd(data);

		return IsValidStart(start) && IsValidEnd(end);
	}


	public static IDictionary GetValidSchedule(string type){
		IList schedule = GetSchedule(type);
		return GetValidScheduleList(schedule);
	}


	public static IDictionary GetValidScheduleList(IList list){
		// A null list yields null, and so does a list with no active entry.
		if( list == null ){
			return null;
		}

		foreach( IDictionary data in list ){
			if( IsValidSchedule(data) ){
				return data;
			}
		}

		return null;
	}


	static bool IsValidStart(int start){
		int now = TimeManager.Instance.Elapsed();
		return start <= now;
	}


	public static bool IsValidEnd(int end){
		int now = TimeManager.Instance.Elapsed();
		return end > now;
	}

	public static void OnTick(){
		if( SceneManager.Instance.IsActivate() == false ){
			return;
		}

		if( counter < 10 ){
			counter++;
		}
		counter = 0;

		if( Exist("COMPOSITE") ){
			OnComposite();
		}
	}

	static int counter = 0;

	static void OnComposite(){
		if( SceneManager.Instance.current() != "UnitScene" ){
			return;
		}

		UnitScene scene = (UnitScene)SceneManager.Instance.CurrentScene();
		if( scene == null ){
			return;
		}

		IDictionary schedule = Schedule.GetValidSchedule("COMPOSITE");

		// The comment is rewritten on every tick, but the row view is refreshed only when the
		// remaining-time label changes, such as when the minute count rolls over.
		if( schedule != null ){
			scene.provider.getData(1).sub = GetComment(schedule);

			string value = GetInterval(schedule);
			if( scene.provider.getData(1).rest != value )
			{
				scene.provider.getData(1).rest = value;
				scene.provider.getData(1).GetView<LabelListItem>().update();
			}
		} else {
			scene.provider.getData(1).sub = string.Empty;

			if( scene.provider.getData(1).rest != string.Empty )
			{
				scene.provider.getData(1).rest = string.Empty;
				scene.provider.getData(1).GetView<LabelListItem>().update();
			}
		}
	}

}
