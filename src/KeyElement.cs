/// <summary>
/// A menu element that KeyController drives from the keyboard, ordered by Index.
/// </summary>
public interface KeyElement {

	void Select();
	void Unselect();
	void Go();
	int Index();
	void Left();
	void Right();
}
