/*
 * Keeps global string settings in one static dictionary shared across scenes.
 */
using System.Collections.Generic;

public class GameSettings
{
    public static Dictionary<string, string> settings = new Dictionary<string, string>();
}
