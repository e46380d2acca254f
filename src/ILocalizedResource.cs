/*
 * Contract for fetching localized fonts, Unity assets, strings by integer id, encoded strings and
 * the language.
 */
using UnityEngine;

public interface ILocalizedResource
{
	Font getFont(string p_font);

    T LoadResource<T>(string p_path) where T : UnityEngine.Object;

	string GetString(int p_string);

	string encode(string p_string);

	string GetLanguage();
}
