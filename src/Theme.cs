/*
 * The themes, in the order of the theme popup's toggles. Themed sprite names start with the kind's
 * name, e.g. "Cookie_a".
 */
public static class Theme
{
	public enum KIND { Cookie, Choco, Mint }
}
