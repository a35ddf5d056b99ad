/*
 * Lazily created singleton that keeps unlock and progress flags in PlayerPrefs: the current level,
 * the highest unlocked map, full-version, all-content and all-level purchases, time-limited video
 * unlocks, the rate-us flag and a level-completion counter. Each setter calls PlayerPrefs.Save
 * right away. A stored full_version of 1 unlocks every item checked here.
 */
using System;
using UnityEngine;

/// <summary>
/// 解锁管理. 
/// </summary>
public class UnlockManager
{
	private static UnlockManager m_instance;
	public const string Level1 = "Level1";
	public const string Level2 = "Level2";
	public const string Level3 = "Level3";
	public const string Level4 = "Level4";
	public const string Level5 = "Level5";
	public const string Level6 = "Level6";
	public const string Level7 = "Level7";

	/// <summary>
	/// currentLv is static and is only loaded from storage by Init, which falls back to 1.
	/// </summary>
	public static int currentLv=1;

	public static string full_version = "full_version";
	public static string all_content = "all_content";
	public static string all_level = "all_level";
	public static string no_ads = "no_ads";

	public UnlockManager()
	{

	}

	public static UnlockManager instance
	{
		get
		{ 
			if (m_instance == null)
			{
				m_instance = new UnlockManager(); 
			}
			return m_instance; 
		}
	}
	public void Init()
	{
		currentLv = PlayerPrefs.GetInt("CurrentLv", 1);
	}
	
	public void SaveCurrentlv()
	{
		PlayerPrefs.SetInt("CurrentLv", currentLv);
		PlayerPrefs.Save();
	}

	//解锁的地图 等级 1 表示第一个已解锁  2 表示后面2个已解锁
	public int GetUnlockMapLevel()
	{
		return PlayerPrefs.GetInt("UnlockMapLevel", 1);
	}

	public void SetMapLevel(int value)
	{
		// The stored map level only ever increases, so a lower value is ignored.
		if (GetUnlockMapLevel() < value)
		{
			PlayerPrefs.SetInt("UnlockMapLevel", value);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Resets the map level.
	/// </summary>
	public void ResetMapLevel()
	{
		PlayerPrefs.SetInt("UnlockMapLevel", 1);
		currentLv = 1;
		PlayerPrefs.SetInt("CurrentLv", currentLv);
		PlayerPrefs.Save();
	}


	//是否解锁完整版
	public bool GetUnlockFullVersion()
	{ 
		if(PlayerPrefs.GetInt(full_version,0)==1)
		{
			return true;
		}
		// Without the full_version flag, the full version counts as unlocked only if all-content,
		// all-level and ad removal are all owned.
		if(PlayerPrefs.GetInt(all_content,0)==1&& PlayerPrefs.GetInt(all_level,0)==1&& PluginManager.Instance.IsAdRemovedByIAP)
		{
			return true;
		}
		return false;
	}
	public void SaveUnlockFullVersion()
	{ 
		PlayerPrefs.SetInt(full_version,1);
		PlayerPrefs.Save();
	}

	//是否解锁所有装饰
	public bool GetUnlockAllContent()
	{
		if(PlayerPrefs.GetInt(full_version,0)==1)
		{
			return true;
		}
		if(PlayerPrefs.GetInt(all_content,0)==1)
		{
			return true;
		}
		return false;
	}
	public void SaveUnlockAllContent()
	{
		PlayerPrefs.SetInt(all_content,1);
		PlayerPrefs.Save();
	}

	//是否解锁所有关卡
	public bool GetUnlockAllLevel()
	{
		if(PlayerPrefs.GetInt(full_version,0)==1)
		{
			return true;
		}
		if(PlayerPrefs.GetInt(all_level,0)==1)
		{
			return true;
		}
		return false;
	}
	public void SaveUnlockAllLevel()
	{
		PlayerPrefs.SetInt(all_level,1);
		PlayerPrefs.Save();
	}

	//地图场景：根据id获取是否解锁
	public bool GetMapSceneUnlockStatus(string id)
	{
		//完整版
		if(GetUnlockFullVersion())
		{
			return true;
		}
		if(GetUnlockAllLevel())
		{
			return true;
		}
		// Any other scene is unlocked once its own id has been saved with a positive value.
		return PlayerPrefs.GetInt(id,0)>0;
	}
	//地图场景：解锁并保存
	public void SaveMapSceneUnlocked(string id)
	{
		PlayerPrefs.SetInt(id,1);    
		PlayerPrefs.Save();
	}
    
	//根据道具id获取道具是否解锁  item_id
	public bool GetSideIconUnlockStatus(ToolIconButton icon)
	{
		if(PlayerPrefs.GetInt(full_version,0)==1)
		{
			return true;
		}
		if(icon.iapShopType == IapPopUp.IapShopType.Full_Decora
		    && PlayerPrefs.GetInt(all_content,0)==1)
		{
			return true;
		}
		if(icon.iapShopType == IapPopUp.IapShopType.Full_Level
		    && PlayerPrefs.GetInt(all_level,0)==1)
		{
			return true;
		}
		
		// A video unlock stores the time of viewing in ticks. Ticks are 100 ns, so multiplying by
		// 1e-7 gives seconds and dividing by 3600 gives hours. A view 10 hours ago gives 10, which
		// is below 24, so the item stays unlocked for a day. The stored string must be a tick
		// count written by SaveSideIconUnlock or SaveById, or long.Parse throws.
		if(icon.lockType == ToolIconButton.LockType.Video&&!string.IsNullOrEmpty(icon.id) && PlayerPrefs.HasKey(icon.id))
		{
			long time = long.Parse(PlayerPrefs.GetString(icon.id));
			if ((DateTime.Now.Ticks - time) * 0.0000001f / 3600 < 24)
				return true;
		}
		return false;
	}
	
	//解锁道具并保存
	public void SaveSideIconUnlock(ToolIconButton icon)
	{
		if(!string.IsNullOrEmpty(icon.id))
		{
			// The current time is written under the item's id, which starts or restarts its
			// 24-hour window. An empty id stores nothing.
			PlayerPrefs.SetString(icon.id,DateTime.Now.Ticks.ToString());
			PlayerPrefs.Save();
		}
	}
	
	public void SaveById(string id)
	{
		if(!string.IsNullOrEmpty(id))
		{
			PlayerPrefs.SetString(id,DateTime.Now.Ticks.ToString());
			PlayerPrefs.Save();
		}
	}
	
	//根据道具id获取道具是否解锁  item_id
	public bool GetToolUnlockStatus(BaseTool icon)
	{
		if(PlayerPrefs.GetInt(full_version,0)==1)
		{
			return true;
		}
		// Tools follow the same order as side icons: full version, then the matching purchase,
		// then a video unlock under 24 hours old.
		if(icon.iapShopType == IapPopUp.IapShopType.Full_Level
		    && PlayerPrefs.GetInt(all_level,0)==1)
		{
			return true;
		}
		if(icon.iapShopType == IapPopUp.IapShopType.Full_Decora
		    && PlayerPrefs.GetInt(all_content,0)==1)
		{
			return true;
		}
		
		if(icon.lockType == BaseTool.LockType.Video&&!string.IsNullOrEmpty(icon.id) && PlayerPrefs.HasKey(icon.id))
		{
			long time = long.Parse(PlayerPrefs.GetString(icon.id));
			if ((DateTime.Now.Ticks - time) * 0.0000001f / 3600 < 24)
				return true;
		}
		return false;
	}
	
	//解锁道具并保存
	public void SaveToolUnlock(BaseTool icon)
	{
		if(!string.IsNullOrEmpty(icon.id))
		{
			PlayerPrefs.SetString(icon.id,DateTime.Now.Ticks.ToString());
			PlayerPrefs.Save();
		}
	}
	
	#region 弹出rate us   
	public void SaveRateused()
	{
		PlayerPrefs.SetInt("rate_us",1);
		PlayerPrefs.Save();
	}
	public bool GetRateused()
	{
		return PlayerPrefs.GetInt("rate_us",0) == 1;
	}

	//记录关卡完成次数
	public void SaveLvCompleteCount()
	{
		// Each call adds one to the stored completion count, starting from 0 when it is missing.
		PlayerPrefs.SetInt("lv_complete_count", GetLvCompleteCount() + 1);
		PlayerPrefs.Save();
	}
	
	public void ResetLvCompleteCount()
	{
		PlayerPrefs.SetInt("lv_complete_count", 0);
		PlayerPrefs.Save();
	}

	public int GetLvCompleteCount()
	{
		return PlayerPrefs.GetInt("lv_complete_count", 0);
	}
	#endregion
}
