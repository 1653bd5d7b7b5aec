/// <summary>
/// Plain data pairing an enigma name with a second enigma name to exclude.
/// </summary>
public class EnigmaMarkerSoundEvent
{
    public string enigma;
    public string enigmaToExclude;
}
