using System;
using System.Collections.Generic;
using Mimenia.SDK.Tools;

/// <summary>A player of the game; its parts are saved and loaded through PlayerData.</summary>
public class Player {
    // The local player, there from the start.
    public static Player Current = new Player();
    // The player whose farm is shown: the current one unless another's is visited.
    public static Player Active = Current;

    public static event Action<Player, bool> OnLoaded;
    public static event Action<Player> OnLevelUp;

    public int level = 1;
    public PlayerQuests Quests = new PlayerQuests();

    public bool Loaded { get; private set; }

    public bool IsCurrent() {
        return this == Current;
    }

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
    // The story quests now playing.
    public List<string> playing = new List<string>();

    public bool IsAnyPlaying() {
        return playing.Count > 0;
    }
}
