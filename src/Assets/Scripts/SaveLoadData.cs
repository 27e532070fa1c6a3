/*
 * Keeps the player's saved game in one binary file under Application.persistentDataPath and
 * rebuilds the played history from it. Saved days sit in a grid of MAX_RAMIFICATIONS rows by
 * MAX_DAYS columns, where an ID of ID_NULL marks a free slot. Each day names the day it followed
 * through PreviousSessionDataID, with -1 ending the chain, so the grid holds a tree of branching
 * playthroughs. LoadGame reads or creates the save, ContinueGame finds the slot flagged
 * CurrentSaveData, and UpdateTimeLine walks that slot's chain back into CurrentTimeLine; the story
 * properties then search that timeline together with StatManager's current session. SaveGame folds
 * the session into the save and writes it, RemoveSavedDay prunes a branch, and Relocate compacts
 * the grid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using static SaveLoadData;

public class SaveLoadData : MonoSingleton<SaveLoadData>
{
  /// <summary>
  /// Stays null until LoadBinaryData assigns it, and LoadGame waits on exactly that; every grid
  /// loop below dereferences it without a check.
  /// </summary>
  private SavedGame m_SavedGame;
  /// <summary>
  /// Set to true by each of the three corruption handlers in LoadBinaryData; nothing in this class
  /// sets it back to false.
  /// </summary>
  public bool CorruptionPopUp = false;
  public static int MAX_RAMIFICATIONS = 5;
  public static int MAX_DAYS = 33;
  /// <summary>
  /// Marks a grid slot as empty. Every scan compares a slot's ID against this value, so a slot's
  /// contents count as present only while its ID differs from it.
  /// </summary>
  public static int ID_NULL = -100;
  /// <summary>
  /// Holds -1 until ContinueGame or UpdateDayId sets it. NextDay copies it into the next session's
  /// PreviousSessionDataID, which is how a new day gets linked to the day before it.
  /// </summary>
  public int CurrentSessionDataID = -1;

  #region Timeline
  /// <summary>
  /// After UpdateTimeLine, the saved ancestors sit at the index equal to their DayID, and the
  /// selected session comes last. Dealer depends on this, because it reads index 10 directly.
  /// </summary>
  private List<SessionStatData> m_CurrentTimeLine = new List<SessionStatData>();

  public List<SessionStatData> CurrentTimeLine
  {
    get
    {
      return m_CurrentTimeLine;
    }
  }

  /// <summary>
  /// Returns the last timeline entry. On an empty timeline, List indexing throws
  /// ArgumentOutOfRangeException, so callers need at least one entry to be loaded.
  /// </summary>
  public SessionStatData PreviousSession
  {
    get
    {
      return m_CurrentTimeLine[m_CurrentTimeLine.Count - 1];
    }
  }
  #endregion

  /// <summary>
  /// Starts the saving logo, deletes the save file, and yields one frame before hiding the logo.
  /// ResetBinaryData waits on this whole coroutine, so the file is gone before it reloads.
  /// </summary>
  public IEnumerator DeleteGameData()
  {
    StartCoroutine(BlackFadeManager.Instance.SavingLogo(true));
    DeleteBinaryData();
    yield return null;
    StartCoroutine(BlackFadeManager.Instance.SavingLogo(false));
  }

  #region Loading and Continue Functions
  public void Initialize()
  {
  }

  //Load Binary Data
  public IEnumerator LoadGame(bool first = false)
  {
    // When the file is corrupt, LoadBinaryData returns false and starts a reset. On a first run
    // m_SavedGame then stays null until the reset builds a default save one frame later, and the
    // WaitUntil covers that gap. If a save was already loaded, the wait passes at once.
    LoadBinaryData();
    yield return new WaitUntil(() => m_SavedGame != null);
    // Only the first load pushes the saved language to LanguageManager.
    if (first)
      LanguageManager.Instance.SelectLanguage(m_SavedGame.Options.m_Language);
  }

  public void ContinueGame()
  {
    // Scans row by row and, within each row, day by day. The first non-empty slot flagged
    // CurrentSaveData decides where play resumes.
    for (int ramification = 0; ramification < MAX_RAMIFICATIONS; ramification++)
    {
      for(int day = 0; day < MAX_DAYS; day++)
      {
        if(m_SavedGame.m_SavedDays[ramification][day].ID != ID_NULL && m_SavedGame.m_SavedDays[ramification][day].CurrentSaveData)
        {
          CurrentSessionDataID = m_SavedGame.m_SavedDays[ramification][day].ID;
          // Play resumes on the level after the saved day. For example, a slot with DayID 4 sets
          // LevelToLoad to 5.
          LevelManager.Instance.LevelToLoad = m_SavedGame.m_SavedDays[ramification][day].Day.DayID + 1;
          UpdateTimeLine(m_SavedGame.m_SavedDays[ramification][day]);
          return;
        }
      }
    }

    // Reached only when no slot is flagged. Only the IDs are cleared, which empties every slot,
    // and a new game then starts at level 0 with session ID 0.
    for (int ramification = 0; ramification < MAX_RAMIFICATIONS; ramification++)
    {
      for (int day = 0; day < MAX_DAYS; day++)
      {
        m_SavedGame.m_SavedDays[ramification][day].ID = ID_NULL;
      }
    }

    CurrentSessionDataID = 0;
    LevelManager.Instance.LevelToLoad = 0;
  }

  /// <summary>
  /// The flags mean: updateData folds the session into the save through UpdateSaveData, manage is
  /// passed on to it, save writes the file, and nextday advances LevelManager once the work is
  /// done.
  /// </summary>
  public IEnumerator SaveGame(bool updateData, bool manage, bool save = true, bool nextday = false)
  {
      // The session time is updated first, so that any data folded in and written below includes
      // it.
      StatManager.Instance.UpdateSessionDataTime();

    if (updateData)
      UpdateSaveData(manage);

    // The file is written only while the game is not over. On a game over the current day is
    // removed from the save instead, and nothing is written here.
    if (LoadManager.Instance.GameOver == CinematicManager.eGameOver.NONE)
    {
      if (save)
      {
				StartCoroutine(BlackFadeManager.Instance.SavingLogo(true));
				SaveBinaryData();
        // Yields one frame after the write. The logo started above is hidden inside
        // SaveBinaryData.
        yield return null;
      }
    }
    else
    {
      m_SavedGame.RemoveCurrentDay();
    }

    if (nextday)
      LevelManager.Instance.NextDay();
  }

  //Save Binary Data
  public void SaveBinaryData()
  {
    BinaryFormatter binaryFormatter = new BinaryFormatter();
    // File.Create truncates an existing file, so each save replaces the whole file. The same path
    // string is also built in LoadBinaryData and DeleteBinaryData, so all three must change
    // together.
    FileStream fileStream = File.Create(Application.persistentDataPath + "/SavedGameFile.dat");
    binaryFormatter.Serialize(fileStream, m_SavedGame);
    fileStream.Close();
		// Hides the logo that SaveGame and SaveOptions show before they call this method.
		StartCoroutine(BlackFadeManager.Instance.SavingLogo(false));
	}

  //Load Binary Data
  private bool LoadBinaryData()
  {
    if (File.Exists(Application.persistentDataPath + "/SavedGameFile.dat"))
    {
      BinaryFormatter binaryFormatter = new BinaryFormatter();
      // The binder limits deserialization to the types listed in SavedGameBinder.SAVED_TYPES. Any
      // other type raises a SerializationException, which the first catch below treats as a
      // corrupt file.
      binaryFormatter.Binder = new SavedGameBinder();
      FileStream fileStream = File.Open(Application.persistentDataPath + "/SavedGameFile.dat", FileMode.Open);
      try
      {
        SavedGame savedGame = (SavedGame)binaryFormatter.Deserialize(fileStream);
        m_SavedGame = savedGame;
        fileStream.Close();
      }
      catch (System.Runtime.Serialization.SerializationException e)
      {
        CorruptionPopUp = true;
        Debug.Log("Error opening this file due to serialization" + e.Message.ToString());
        fileStream.Close();
        // The reset is started but not awaited, so this method returns before the default save
        // exists. LoadGame's WaitUntil bridges that gap.
        StartCoroutine(ResetBinaryData());
        return false;
      }
      catch (IndexOutOfRangeException e)
      {
        CorruptionPopUp = true;
			  Debug.Log("Error opening this file due to IndexOutOfRangeException" + e.Message.ToString());
				fileStream.Close();
				StartCoroutine(ResetBinaryData());
        return false;
      }
      catch (OutOfMemoryException e)
      {
        CorruptionPopUp = true;
        Debug.Log("Error opening this file due to OutOfMemoryException" + e.Message.ToString());
        fileStream.Close();
        StartCoroutine(ResetBinaryData());
        return false;
      }
    }
    else
    {
      // With no file, a fresh save is built in memory only. It reaches the disk at the next
      // SaveBinaryData.
      m_SavedGame = new SavedGame();
      // The default language follows the system language: Spanish maps to SPA, French to FRE,
      // German to GER, and anything else to ENG.
      if (Application.systemLanguage == SystemLanguage.Spanish)
        m_SavedGame.Options.m_Language = LanguageManager.Language.SPA;
      else if (Application.systemLanguage == SystemLanguage.French)
        m_SavedGame.Options.m_Language = LanguageManager.Language.FRE;
      else if (Application.systemLanguage == SystemLanguage.German)
        m_SavedGame.Options.m_Language = LanguageManager.Language.GER;
      else
        m_SavedGame.Options.m_Language = LanguageManager.Language.ENG;

      m_SavedGame.SetDefaultResolution();
      m_SavedGame.SetDefaultQuality();
    }
		// Both paths that return true hide the logo here, whether or not a caller showed it.
		StartCoroutine(BlackFadeManager.Instance.SavingLogo(false));
    return true;
  }

  private IEnumerator ResetBinaryData()
  {
    // Waits for the file to be deleted, so the LoadBinaryData that follows finds no file and
    // builds a default save, instead of reading the same corrupt file again.
    yield return StartCoroutine(DeleteGameData());
    LoadBinaryData();
	}

  //Delete Binary Data
  private void DeleteBinaryData()
  {
    File.Delete(Application.persistentDataPath + "/SavedGameFile.dat");
  }
  #endregion

  #region Getters & Setters

  /// <summary>
  /// The setter replaces the whole save. The grid loops read .ID from every slot without a null
  /// check, so a replacement needs all MAX_RAMIFICATIONS × MAX_DAYS slots filled.
  /// </summary>
  public SavedGame SavedGame
  {
    get
    {
      return m_SavedGame;
    }

    set
    {
      m_SavedGame = value;
    }
  }
  #endregion


  #region History
  //History Management functions---------------------------------------------------
  public bool Dealer
  {
    get
    {
      // Only timeline index 10 is checked, which after UpdateTimeLine is the saved day with DayID
      // 10. The timeline therefore needs at least 11 entries, or indexing throws.
      for (int i = 0; i < m_CurrentTimeLine[10].TimeLineEvents.Count; i++)
      {
        if (m_CurrentTimeLine[10].TimeLineEvents[i].EventName == "EVENT_36")
          return m_CurrentTimeLine[10].TimeLineEvents[i].Choice == LevelManager.eChoice.BAD;
      }
      // If day 10 has not been saved yet, the current session's events decide instead. Without an
      // EVENT_36 entry in either place, the result is false.
      for (int i = 0; i < StatManager.Instance.SessionStats.TimeLineEvents.Count; i++)
      {
        if (StatManager.Instance.SessionStats.TimeLineEvents[i].EventName == "EVENT_36")
          return StatManager.Instance.SessionStats.TimeLineEvents[i].Choice == LevelManager.eChoice.BAD;
      }
      return false;
    }
  }

  public bool Torres
  {
    get
    {
      // The first CINEMATIC_14 found in the saved days decides, and the current session is
      // consulted only when none is found there. The result is true only for a GOOD choice.
      for (int dayIndex = 0; dayIndex < CurrentTimeLine.Count; dayIndex++)
      {
        for (int timelineevent = 0; timelineevent < CurrentTimeLine[dayIndex].TimeLineEvents.Count; timelineevent++)
        {
          if (CurrentTimeLine[dayIndex].TimeLineEvents[timelineevent].EventName == "CINEMATIC_14")
            return CurrentTimeLine[dayIndex].TimeLineEvents[timelineevent].Choice == LevelManager.eChoice.GOOD;
        }
      }
      for (int i = 0; i < StatManager.Instance.SessionStats.TimeLineEvents.Count; i++)
      {
        if (StatManager.Instance.SessionStats.TimeLineEvents[i].EventName == "CINEMATIC_14")
          return StatManager.Instance.SessionStats.TimeLineEvents[i].Choice == LevelManager.eChoice.GOOD;
      }
      return false;
    }
  }

  public bool Cinematic15
  {
    get
    {
      // Unlike the neighbouring properties, this one looks at saved days only. A CINEMATIC_15
      // choice made in the current session does not count until that day is in the timeline.
      for (int dayIndex = 0; dayIndex < CurrentTimeLine.Count; dayIndex++)
      {
        for (int timelineevent = 0; timelineevent < CurrentTimeLine[dayIndex].TimeLineEvents.Count; timelineevent++)
        {
          if (CurrentTimeLine[dayIndex].TimeLineEvents[timelineevent].EventName == "CINEMATIC_15")
            return CurrentTimeLine[dayIndex].TimeLineEvents[timelineevent].Choice == LevelManager.eChoice.GOOD;
        }
      }
      return false;
    }
  }

  public bool Mole
  {
    get
    {
      // Returns true when no TORTURE event exists anywhere. When one does exist, it returns false
      // only for a GOOD choice, so BAD and NULL choices also give true.
      if(HasEvent("TORTURE") != null)
        return HasEvent("TORTURE").Choice != LevelManager.eChoice.GOOD;

      return true;
    }
  }

  //Event_44
  public bool Liz
  {
    get
    {
      // Both values start as NULL, and each later match overwrites the earlier one. The session is
      // scanned after the timeline, so today's choice wins. Example: EVENT_44 GOOD and EVENT_106
      // BAD gives false; EVENT_44 GOOD with no EVENT_106 gives true.
      LevelManager.eChoice event44 = LevelManager.eChoice.NULL;
      LevelManager.eChoice event106 = LevelManager.eChoice.NULL;

      for (int dayIndex = 0; dayIndex < CurrentTimeLine.Count; dayIndex++)
      {
        for (int timelineevent = 0; timelineevent < CurrentTimeLine[dayIndex].TimeLineEvents.Count; timelineevent++)
        {
          if (CurrentTimeLine[dayIndex].TimeLineEvents[timelineevent].EventName == "EVENT_44")
            event44 = CurrentTimeLine[dayIndex].TimeLineEvents[timelineevent].Choice;
          else if (CurrentTimeLine[dayIndex].TimeLineEvents[timelineevent].EventName == "EVENT_106")
            event106 = CurrentTimeLine[dayIndex].TimeLineEvents[timelineevent].Choice;
        }
      }
      for (int i = 0; i < StatManager.Instance.SessionStats.TimeLineEvents.Count; i++)
      {
        if (StatManager.Instance.SessionStats.TimeLineEvents[i].EventName == "EVENT_44")
          event44 = StatManager.Instance.SessionStats.TimeLineEvents[i].Choice;
        else if (StatManager.Instance.SessionStats.TimeLineEvents[i].EventName == "EVENT_106")
          event106 = StatManager.Instance.SessionStats.TimeLineEvents[i].Choice;
      }

      if(event106 == LevelManager.eChoice.NULL)
        return event44 == LevelManager.eChoice.GOOD;

      return event106 == LevelManager.eChoice.GOOD;
    }
  }

  //Event_101
  public bool VinnieLetter
  {
    get
    {
      // True only if the first EVENT_101 found, in saved days first and then the session, was
      // chosen GOOD.
      for (int dayIndex = 0; dayIndex < CurrentTimeLine.Count; dayIndex++)
      {
        for (int timelineevent = 0; timelineevent < CurrentTimeLine[dayIndex].TimeLineEvents.Count; timelineevent++)
        {
          if (CurrentTimeLine[dayIndex].TimeLineEvents[timelineevent].EventName == "EVENT_101")
            return CurrentTimeLine[dayIndex].TimeLineEvents[timelineevent].Choice == LevelManager.eChoice.GOOD;
        }
      }
      for (int i = 0; i < StatManager.Instance.SessionStats.TimeLineEvents.Count; i++)
      {
        if (StatManager.Instance.SessionStats.TimeLineEvents[i].EventName == "EVENT_101")
          return StatManager.Instance.SessionStats.TimeLineEvents[i].Choice == LevelManager.eChoice.GOOD;
      }
      return false;
    }
  }

  //Event_57,Event_76,Event_93
  public bool Vinnie
  {
    get
    {
      // Counts occurrences of the three events in saved days only, whatever their choice, and
      // duplicates count. Example: EVENT_57 and EVENT_93 both present gives 2, so the result is
      // true.
      int counter = 0;
      for (int dayIndex = 0; dayIndex < CurrentTimeLine.Count; dayIndex++)
      {
        for (int timelineevent = 0; timelineevent < CurrentTimeLine[dayIndex].TimeLineEvents.Count; timelineevent++)
        {
          if (CurrentTimeLine[dayIndex].TimeLineEvents[timelineevent].EventName == "EVENT_57")
            counter++;
          else if (CurrentTimeLine[dayIndex].TimeLineEvents[timelineevent].EventName == "EVENT_76")
            counter++;
          else if (CurrentTimeLine[dayIndex].TimeLineEvents[timelineevent].EventName == "EVENT_93")
            counter++;
        }
      }
      return counter >= 2;
    }
  }

  /// <summary>
  /// Only days flagged Manage are kept, in timeline order. With fewer than two of them the debt
  /// stays 0.
  /// </summary>
  public int GetDebt(bool rent, bool manage = true)
  {
    List<SessionStatData> sessionStatData = new List<SessionStatData>();
    int debt = 0;

    for (int i = 0; i < m_CurrentTimeLine.Count; i++)
    {
      if (m_CurrentTimeLine[i].Day.Manage)
        sessionStatData.Add(m_CurrentTimeLine[i]);
    }

    // Example: manage days d3, d7, d9. Rent, or support with manage set, reads d7 (the second
    // last). Support without manage reads d9 (the last).
    if (sessionStatData.Count > 1)
    {
      if (rent)
        debt = sessionStatData[sessionStatData.Count - 2].Day.DebRent;
      else
      {
        if(manage)
          debt = sessionStatData[sessionStatData.Count - 2].Day.DebSupport;
        else
          debt = sessionStatData[sessionStatData.Count - 1].Day.DebSupport;
      }
    }
    return debt;
  }

  /// <summary>
  /// Returns the first matching entry, looking through saved days in timeline order before the
  /// current session. It returns null when no entry matches, and Mole relies on that.
  /// </summary>
  public TimeLine HasEvent(string eventName)
  {
    for (int dayIndex = 0; dayIndex < m_CurrentTimeLine.Count; dayIndex++)
    {
      for (int timelineevent = 0; timelineevent < m_CurrentTimeLine[dayIndex].TimeLineEvents.Count; timelineevent++)
      {
        if (m_CurrentTimeLine[dayIndex].TimeLineEvents[timelineevent].EventName == eventName)
          return m_CurrentTimeLine[dayIndex].TimeLineEvents[timelineevent];
      }
    }
    for (int i = 0; i < StatManager.Instance.SessionStats.TimeLineEvents.Count; i++)
    {
      if (StatManager.Instance.SessionStats.TimeLineEvents[i].EventName == eventName)
        return StatManager.Instance.SessionStats.TimeLineEvents[i];
    }
    return null;
  }

  public bool Support
  {
    get
    {
      // Reads the support debt of the last manage day. The comparison is strict, and with fewer
      // than two manage days the debt is taken as 0.
      return GetDebt(false, false) < StatManager.Instance.SUPPORT_PRICE;
    }
  }

  public bool PreviousDebtSupport
  {
    get
    {
      List<SessionStatData> sessionStatData = new List<SessionStatData>();
      int debt = 0;

      for (int i = 0; i < m_CurrentTimeLine.Count; i++)
      {
        if (m_CurrentTimeLine[i].Day.Manage)
          sessionStatData.Add(m_CurrentTimeLine[i]);
      }

      if (sessionStatData.Count > 1)
      {
        debt = sessionStatData[sessionStatData.Count - 2].Day.DebSupport;
      }
      // Reads the second-to-last manage day, falling back to 0 as GetDebt does, and the comparison
      // is strict: a debt equal to SUPPORT_PRICE gives false.
      return debt > StatManager.Instance.SUPPORT_PRICE;
    }
  }

  public string ExceptionCustomer
  {
    get
    {
      // Returns the name of the first saved event that was mediated with a BAD choice, or an empty
      // string when there is none. The current session is not searched.
      for (int dayIndex = 0; dayIndex < m_CurrentTimeLine.Count; dayIndex++)
      {
        for (int timelineevent = 0; timelineevent < m_CurrentTimeLine[dayIndex].TimeLineEvents.Count; timelineevent++)
        {
          if (m_CurrentTimeLine[dayIndex].TimeLineEvents[timelineevent].Action == CustomerState.Action.MEDIATE && m_CurrentTimeLine[dayIndex].TimeLineEvents[timelineevent].Choice == LevelManager.eChoice.BAD)
            return m_CurrentTimeLine[dayIndex].TimeLineEvents[timelineevent].EventName;
        }
      }

      return string.Empty;
    }
  }
  #endregion

  #region Save Functions

  private void UpdateSaveData(bool manage)
  {
    // A day that is not a manage day gets its DayID and a fresh ID before StatManager updates the
    // session data, so the update sees the new ID.
    if (manage)
      StatManager.Instance.UpdateSessionData(true);
    else
    {
      UpdateDayId();
      StatManager.Instance.UpdateSessionData(false);
    }

    // Matches SaveGame's check: on a game over the day is not added to the save.
    if (LoadManager.Instance.GameOver == CinematicManager.eGameOver.NONE)
      m_SavedGame.AddCurrentDay();
  }

  public void UpdateDayId()
  {
    StatManager.Instance.SessionStats.Day.DayID = LevelManager.Instance.CurrentLevel.m_DayID;
    // The new ID is one above the highest in the grid, so it never matches an ID still in use.
    StatManager.Instance.SessionStats.ID = GetNextID();
    CurrentSessionDataID = StatManager.Instance.SessionStats.ID;
  }

  public void RemoveSavedDay(int ramification, int day)
  {
    // The old ID is read before the slot is replaced, because DeleteNextDays uses it to find the
    // days that followed this one.
    int oldID = m_SavedGame.m_SavedDays[ramification][day].ID;
    m_SavedGame.m_SavedDays[ramification][day] = new SessionStatData();
    m_SavedGame.m_SavedDays[ramification][day].ID = ID_NULL;

    DeleteNextDays(oldID);

    // Compacts the grid from the removed slot, then makes a second whole-grid pass through the
    // relocate flag.
    Relocate(ramification, day);
  }

  private void DeleteNextDays(int previousDay)
  {
    for (int ramification = 0; ramification < MAX_RAMIFICATIONS; ramification++)
    {
      for (int day = 0; day < MAX_DAYS; day++)
      {
        // Removes a whole subtree depth first. The recursion runs before the slot is cleared, so
        // the child's ID can still be read to find its own children.
        if (m_SavedGame.m_SavedDays[ramification][day].ID != ID_NULL && m_SavedGame.m_SavedDays[ramification][day].PreviousSessionDataID == previousDay)
        {
          DeleteNextDays(m_SavedGame.m_SavedDays[ramification][day].ID);
          m_SavedGame.m_SavedDays[ramification][day] = new SessionStatData();
          m_SavedGame.m_SavedDays[ramification][day].ID = ID_NULL;
        }
      }
    }
  }

  /// <summary>
  /// The first pass scans rows from ramification to MAX_RAMIFICATIONS - 2, looking only at columns
  /// from day onward. It collects the first run of consecutive rows that are empty there and stops
  /// at the first non-empty row after that run.
  /// </summary>
  private void Relocate(int ramification, int day, bool relocate = true)
  {
    List<int> ramificationEmpty = new List<int>();
    bool ramificationIsEmpty = true;

    for (int ramificationDays = ramification; ramificationDays < MAX_RAMIFICATIONS - 1; ramificationDays++)
    {
      ramificationIsEmpty = true;
      for (int ramificationDay = day; ramificationDay < MAX_DAYS; ramificationDay++)
      {
        if (m_SavedGame.m_SavedDays[ramificationDays][ramificationDay].ID != ID_NULL)
        {
          ramificationIsEmpty = false;
          break;
        }
      }
      if (ramificationIsEmpty)
        ramificationEmpty.Add(ramificationDays);
      else if (ramificationEmpty.Count > 0)
        break;
    }

    if (ramificationEmpty.Count > 0 && ramificationEmpty[0] != MAX_RAMIFICATIONS)
    {
      // From column 0, whole rows are shifted upward to close the gap. The source rows are emptied
      // by setting their IDs to ID_NULL.
      if (day == 0)
      {
        if(ramificationEmpty.Count == 1)
        {
          // Example with one empty row 1: row 2 moves to 1, row 3 to 2, and row 4 to 3, and row
          // 4's IDs become ID_NULL.
          for (int oldRamification = ramificationEmpty[0]; oldRamification < MAX_RAMIFICATIONS - 1; oldRamification++)
          {
            for (int oldDay = 0; oldDay < MAX_DAYS; oldDay++)
            {
              m_SavedGame.m_SavedDays[oldRamification][oldDay] = m_SavedGame.CopySessionData(m_SavedGame.m_SavedDays[oldRamification + 1][oldDay]);
              m_SavedGame.m_SavedDays[oldRamification + 1][oldDay].ID = ID_NULL;
            }
          }
        }
        else
        {
          // Example with empty rows 1 and 2: start is 1 and end is 2, so row 3 moves to 1 and row
          // 4 to 2, and rows 3 and 4 are emptied.
          int start = ramificationEmpty[0];
          int end = ramificationEmpty[ramificationEmpty.Count - 1];
          int count = 0;

          for (int oldRamification = end; oldRamification < MAX_RAMIFICATIONS - 1; oldRamification++)
          {
            for (int oldDay = 0; oldDay < MAX_DAYS; oldDay++)
            {
              m_SavedGame.m_SavedDays[start + count][oldDay] = m_SavedGame.CopySessionData(m_SavedGame.m_SavedDays[oldRamification + 1][oldDay]);
              m_SavedGame.m_SavedDays[oldRamification + 1][oldDay].ID = ID_NULL;
            }
            count++;
          }
        }
      }
      else
      {
        // From a later column, cells move up by the number of empty rows one day at a time. In
        // this branch day is at least 1, so oldDay - 1 never goes below 0.
        if (ramificationEmpty.Count > 0)
        {
          for (int i = 0; i < ramificationEmpty.Count; i++)
          {
            for (int oldRamification = ramificationEmpty[i]; oldRamification < MAX_RAMIFICATIONS - ramificationEmpty.Count; oldRamification++)
            {
              for (int oldDay = day; oldDay < MAX_DAYS; oldDay++)
              {
                if (m_SavedGame.m_SavedDays[oldRamification + ramificationEmpty.Count][oldDay].ID != ID_NULL)
                {
                  // A cell moves only if its PreviousSessionDataID is the ID at the previous day
                  // of the target row, or of the row that many rows further up, and the target row
                  // is free on the next day. This keeps a branch joined to the day it continues.
                  if ((oldRamification - ramificationEmpty.Count < 0 &&
                        (oldDay == 0 ||
                        (m_SavedGame.m_SavedDays[oldRamification][oldDay].ID == ID_NULL &&
                        m_SavedGame.m_SavedDays[oldRamification + ramificationEmpty.Count][oldDay].ID != ID_NULL &&
                        m_SavedGame.m_SavedDays[oldRamification][oldDay - 1] != null &&
                          m_SavedGame.m_SavedDays[oldRamification][oldDay - 1].ID == m_SavedGame.m_SavedDays[oldRamification + ramificationEmpty.Count][oldDay].PreviousSessionDataID)))
                      ||
                      (oldRamification - ramificationEmpty.Count >= 0 &&
                        ((m_SavedGame.m_SavedDays[oldRamification - ramificationEmpty.Count][oldDay - 1].ID != ID_NULL &&
                          m_SavedGame.m_SavedDays[oldRamification - ramificationEmpty.Count][oldDay - 1].ID == m_SavedGame.m_SavedDays[oldRamification + ramificationEmpty.Count][oldDay].PreviousSessionDataID) ||
                        (m_SavedGame.m_SavedDays[oldRamification][oldDay - 1].ID != ID_NULL &&
                          m_SavedGame.m_SavedDays[oldRamification][oldDay - 1].ID == m_SavedGame.m_SavedDays[oldRamification + ramificationEmpty.Count][oldDay].PreviousSessionDataID))
                        &&
                        (oldDay + 1 >= MAX_DAYS || m_SavedGame.m_SavedDays[oldRamification][oldDay + 1].ID == ID_NULL)))
                  {
                    m_SavedGame.m_SavedDays[oldRamification][oldDay] = m_SavedGame.CopySessionData(m_SavedGame.m_SavedDays[oldRamification + ramificationEmpty.Count][oldDay]);
                    m_SavedGame.m_SavedDays[oldRamification + ramificationEmpty.Count][oldDay].ID = ID_NULL;
                  }
                }
              }
            }
          }
        }
      }
    }

    // The first call compacts around the removed slot, and the recursive pass with relocate false
    // then compacts whole rows from the top. Only after that second pass is a current save chosen,
    // and only if none is still flagged.
    if(relocate)
      Relocate(0, 0, false);
    else if (NotCurrentSaveData())
      SetCurrentSaveData();
  }

  /// <summary>
  /// Returns true when no non-empty slot is flagged CurrentSaveData.
  /// </summary>
  private bool NotCurrentSaveData()
  {
    for (int ramification = 0; ramification < MAX_RAMIFICATIONS; ramification++)
    {
      for (int day = 0; day < MAX_DAYS; day++)
      {
        if (m_SavedGame.m_SavedDays[ramification][day].ID != ID_NULL && m_SavedGame.m_SavedDays[ramification][day].CurrentSaveData)
        {
          return false;
        }
      }
    }
    return true;
  }

  private void SetCurrentSaveData()
  {
    // A placeholder with ID_NULL, so the first non-empty slot found always replaces it.
    SessionStatData sessionStatData = new SessionStatData();
    sessionStatData.ID = ID_NULL;

    for (int ramification = 0; ramification < MAX_RAMIFICATIONS; ramification++)
    {
      for (int day = 0; day < MAX_DAYS; day++)
      {
        if (m_SavedGame.m_SavedDays[ramification][day].ID != ID_NULL)
        {
          // Each row is read from day 0 up to its first empty slot. The highest DayID wins, and on
          // a tie the slot found first stays. Example: row 0 reaches DayID 5 and row 1 reaches
          // DayID 7, so row 1's DayID 7 slot is flagged.
          if (sessionStatData.ID == ID_NULL || m_SavedGame.m_SavedDays[ramification][day].Day.DayID > sessionStatData.Day.DayID)
            sessionStatData = m_SavedGame.m_SavedDays[ramification][day];
        }
        else
          break;
      }
    }

    // On an empty grid the flag lands on the placeholder, which is not stored in the grid.
    if(sessionStatData != null)
      sessionStatData.CurrentSaveData = true;
  }

  private int GetNextID()
  {
    // Example: IDs 0, 3 and 7 in the grid give 8; an empty grid gives 0. IDs below the highest are
    // not reused.
    int highestID = -1;
    for (int ramification = 0; ramification < MAX_RAMIFICATIONS; ramification++)
    {
      for (int day = 0; day < MAX_DAYS; day++)
      {
        if (m_SavedGame.m_SavedDays[ramification][day].ID != ID_NULL && m_SavedGame.m_SavedDays[ramification][day].ID > highestID)
          highestID = m_SavedGame.m_SavedDays[ramification][day].ID;
      }
    }
    return (highestID + 1);
  }
  #endregion

  public void NextDay()
  {
    // Advances the level to load and starts the day.
    LevelManager.Instance.LevelToLoad++;
    LevelManager.Instance.LoadValues();
    LoadManager.Instance.StartDay();
    StatManager.Instance.SessionStats.Release(false);
    // The link is assigned after Release, so whatever Release resets, the new session ends up
    // pointing at CurrentSessionDataID.
    StatManager.Instance.SessionStats.PreviousSessionDataID = CurrentSessionDataID;
  }

  #region Set Timeline
  public void UpdateTimeLine(SessionStatData session)
  {
    List<SessionStatData> daysBeforeCurrentDay = new List<SessionStatData>();
    m_CurrentTimeLine.Clear();

    SessionStatData temp = session;
    // Walks back from the given day until a PreviousSessionDataID of -1. Every ID in the chain has
    // to be in the grid, because GetSessionDay returns null for a missing one.
    while (temp.PreviousSessionDataID != -1)
    {
      temp = GetSessionDay(temp.PreviousSessionDataID);
      daysBeforeCurrentDay.Add(temp);
    }

    // Ancestors are placed by DayID in the order 0, 1, 2, and so on. The loop ends only when each
    // one finds its place, so their DayIDs must be exactly 0 to n - 1. Example: ancestors with
    // DayIDs 2, 1 and 0 are added as 0, 1, 2.
    while (daysBeforeCurrentDay.Count > 0)
    {
      for (int i = 0; i < daysBeforeCurrentDay.Count; i++)
      {
        if (daysBeforeCurrentDay[i].Day.DayID == m_CurrentTimeLine.Count)
        {
          m_CurrentTimeLine.Add(daysBeforeCurrentDay[i]);
          daysBeforeCurrentDay.Remove(daysBeforeCurrentDay[i]);
          break;
        }
      }
    }
    // The selected day comes last, after its ancestors.
    m_CurrentTimeLine.Add(session);
    // The current session is linked to the loaded day and takes over its money.
    StatManager.Instance.SessionStats.PreviousSessionDataID = session.ID;
    StatManager.Instance.SessionStats.Day.Money = session.Day.Money;
  }

  private SessionStatData GetSessionDay(int ID)
  {
    for (int ramification = 0; ramification < MAX_RAMIFICATIONS; ramification++)
    {
      for (int day = 0; day < MAX_DAYS; day++)
      {
        // Returns the first slot holding the ID, or null when no slot does.
        if (m_SavedGame.m_SavedDays[ramification][day].ID != ID_NULL && m_SavedGame.m_SavedDays[ramification][day].ID == ID)
        {
          return m_SavedGame.m_SavedDays[ramification][day];
        }
      }
    }
    return null;
  }

  /// <summary>
  /// Drops an entry with the same ID, if there is one, and appends the given data at the end. A
  /// replaced day therefore moves to the back of the timeline.
  /// </summary>
  public void AddDayCurrentTimeLine(SessionStatData sessionStatData)
  {
    for (int i = 0; i < m_CurrentTimeLine.Count; i++)
    {
      if (m_CurrentTimeLine[i].ID == sessionStatData.ID)
      {
        m_CurrentTimeLine.Remove(m_CurrentTimeLine[i]);
        break;
      }
    }

    m_CurrentTimeLine.Add(sessionStatData);
  }
  #endregion

  /// <summary>
  /// Shows the logo and writes the whole save, not the options alone. SaveBinaryData hides the logo
  /// again.
  /// </summary>
  public void SaveOptions()
  {
    StartCoroutine(BlackFadeManager.Instance.SavingLogo(true));
    m_SavedGame.Options.m_HeightResolution = SavedGame.Options.m_HeightResolution;
    m_SavedGame.Options.m_WidthResolution = SavedGame.Options.m_WidthResolution;
    m_SavedGame.Options.m_ResolutionIndex = SavedGame.Options.m_ResolutionIndex;
    m_SavedGame.Options.m_Windowed = SavedGame.Options.m_Windowed;
    m_SavedGame.Options.m_QualitySettings = SavedGame.Options.m_QualitySettings;
    m_SavedGame.Options.m_TextModeIndex = SavedGame.Options.m_TextModeIndex;
    m_SavedGame.Options.m_FXVolume = SavedGame.Options.m_FXVolume;
    m_SavedGame.Options.m_MusicVolume = SavedGame.Options.m_MusicVolume;
    m_SavedGame.Options.m_Language = SavedGame.Options.m_Language;
    SaveBinaryData();
  }

  //The save file is read back only as the types a saved game holds: any other type is a corrupt file
  private class SavedGameBinder : System.Runtime.Serialization.SerializationBinder
  {
    /// <summary>
    /// Every type that a saved game's object graph contains must be listed here. A saved type
    /// missing from this list makes existing saves load as corrupt.
    /// </summary>
    private static readonly Type[] SAVED_TYPES = { typeof(SavedGame), typeof(OptionsGameData), typeof(LanguageManager.Language), typeof(SessionStatData[]), typeof(SessionStatData),
                                                   typeof(Day), typeof(ePaymentsType), typeof(List<TimeLine>), typeof(TimeLine), typeof(LevelManager.eChoice), typeof(CustomerState.Action) };

    public override Type BindToType(string assemblyName, string typeName)
    {
      // Only the type's full name is matched; the assembly name is ignored.
      Type type = Array.Find(SAVED_TYPES, savedType => savedType.FullName == typeName);
      if (type == null)
        throw new System.Runtime.Serialization.SerializationException("The save file holds a type that no saved game holds: " + typeName);
      return type;
    }
  }
}
