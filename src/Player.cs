using System;
using System.Collections.Generic;
using Mimenia.SDK.Tools;

/// <summary>
/// A player of the game. Its parts are saved and loaded through PlayerData.
/// </summary>
public class Player {
    /// <summary>
    /// The local player, there from the start.
    /// </summary>
    public static Player Current = new Player();

    /// <summary>
    /// The player whose farm is shown: the current one unless another's is visited.
    /// </summary>
    public static Player Active = Current;

    public static event Action<Player, bool> OnLoaded;
    public static event Action<Player> OnLevelUp;

    public int level = 1;
    public PlayerQuests Quests = new PlayerQuests();

    public bool Loaded { get; private set; }

    public bool IsCurrent() {
        return this == Current;
    }

    /// <summary>
    /// Hands each part its data (null when there is none), then raises OnLoaded, with firstLoad
    /// on the first load.
    /// </summary>
    public void Load(JsonObject pData) {
        PlayerData.Load(this, pData);

        bool firstLoad = !Loaded;
        Loaded = true;
        if (OnLoaded != null)
            OnLoaded(this, firstLoad);
    }

    public JsonObject Save() {
        return PlayerData.Save(this);
    }

    public void LevelUp() {
        level++;
        if (OnLevelUp != null)
            OnLevelUp(this);
    }
}

public class PlayerQuests {
    public StoryQuests QuestsStory = new StoryQuests();
}

public class StoryQuests {
    /// <summary>
    /// The ids of the story quests now playing.
    /// </summary>
    public List<string> playing = new List<string>();

    public bool IsAnyPlaying() {
        return playing.Count > 0;
    }
}
