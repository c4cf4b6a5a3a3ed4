/*
 * A plain class with one shared instance, made on first use. ThemeHandler and Vocabulary are
 * reached both as X.Instance and Singleton<X>.Instance; both name this one property.
 */
public class Singleton<T> where T : class, new()
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if(instance == null)
			{
				instance = new T();
			}
			return instance;
		}
	}
}
