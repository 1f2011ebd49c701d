/*
 * Ending a session and sharing only write to the log, while GotoRating opens the link held in
 * m_ratingURL.
 */
using UnityEngine;

public class Utilities
{
	public static string m_ratingURL = "market://details?id=com.example.runner";

	public static void EndSessionLog(){
		Debug.Log("Session ended");
	}

	public static void Share(string text){
		Debug.Log("Share: " + text);
	}

	public static void GotoRating(){
		Application.OpenURL(m_ratingURL);
	}
}
