/// <summary>
/// Lists three score storage choices: player prefs, web server, or none.
/// </summary>
[System.Serializable]
public enum scoreSave : int
{
    playerprefs = 0,
    webserver = 1,
    none = 2,
}
