/// <summary>
/// Holds string constants naming first play, ads, user name, best score, music and sound settings,
/// guide completion and rate-popup flags, plus the default name "Guest".
/// </summary>
public class RegisterKey
{
	public const string IS_FIRST_PLAY = "IS_FIRST_PLAY";

	public const string IS_HAVE_ADS = "IS_HAVE_ADS";

	public const string NAME_USER = "USER_NAME";

	public const string DEFAULT_NAME = "Guest";

	public const string BEST_SCORE = "BEST_SCORE";

	public const string MUSIC_SETTING = "MUSIC_SETTING";

	public const string SOUND_SETTING = "SOUND_SETTING";

	public const string _GUIDE_GAME_COMPLETED = "GUIDE_GAME_COMPLETED";

	public const string IS_SHOW_RATE_POPUP = "IS_SHOW_RATE_POPUP";

	public const string COUNT_TIME_SHOW_RATE_POPUP = "COUNT_TIME_SHOW_RATE_POPUP";
}
