/// <summary>
/// Two kinds of option: an on-off toggle or a slider.
/// </summary>
public enum OptionType {
	toggle,
	slider
}
