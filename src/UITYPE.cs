// Keys of the UI roots that cUIController shows and hides (one per cUIState screen).
public enum UITYPE
{
	INTRO_LOGO,
	TITLE,
	TITLE_CHARACTER,
	PATCH,
	REGISTER,
	LOBBY,
}
