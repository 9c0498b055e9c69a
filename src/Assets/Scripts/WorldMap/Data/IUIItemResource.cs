/// <summary>
/// Provides the avatar resource path and the complex asset path used to show an item in the UI.
/// </summary>
public interface IUIItemResource {

	string AvatarResourcePath { get; }

	string ComplexAssetPath { get; }
}
