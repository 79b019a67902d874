/*
 * Gates cInput and Unity Input reads behind one shared flag; when inGame is false, buttons read
 * false and axes read 0.
 */
using UnityEngine;

public static class InputHandler
{
	/// <summary>
	/// This flag is global state. Code that clears it, such as a menu, must set it back, or all
	/// gameplay input stays off.
	/// </summary>
	public static bool inGame = true;


	#region CInput Input

	public static bool GetButtonInGame(string buttonName)
	{
		if(inGame)
		{
			return cInput.GetButton(buttonName);
		}
		return false;
	}
	
	public static bool GetButtonDownInGame(string buttonName)
	{
		if(inGame)
		{
			return cInput.GetButtonDown(buttonName);
		}

		return false;
	}

	public static bool GetKeyDownInGame(KeyCode key)
	{
		if(inGame)
		{
			return Input.GetKeyDown(key);
		}
		
		return false;
	}
	
	public static bool GetButtonUpInGame(string buttonName)
	{
		if(inGame)
		{
			return cInput.GetButtonUp(buttonName);
		}
		
		return false;
	}
	
	/// <summary>
	/// Mouse axes read Unity's Input directly rather than cInput.
	/// </summary>
	public static float GetMouseAxisInGame(string axisName)
	{
		if(inGame)
		{
			return Input.GetAxis(axisName);
		}
		
		return 0;
	}
	
	public static float GetAxisInGame(string axisName)
	{
		if(inGame)
		{
			return cInput.GetAxis(axisName);
		}
		
		return 0;
	}
	
	public static float GetAxisRawInGame(string axisName)
	{
		if(inGame)
		{
			return cInput.GetAxisRaw(axisName);
		}
		
		return 0;
	}

	#endregion
}
