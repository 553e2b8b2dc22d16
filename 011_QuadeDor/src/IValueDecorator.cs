/*
 * Maps one source string to its decorated form; implementations decide how.
 */
namespace QuadeDor {
	internal interface IValueDecorator {
		string GetDecoratedValue(string source);
	}
}
