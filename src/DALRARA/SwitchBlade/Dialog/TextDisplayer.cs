using DALRARA.SwitchBlade.Util.Promise;
using TMPro;
using UnityEngine;

namespace DALRARA.SwitchBlade.Dialog
{
	public class TextDisplayer : MonoBehaviour
	{
		public TMP_Text Text;
		public float CharactersPerSecond = 40f;

		string fullText = string.Empty;
		float shownCharacters;
		int shownLength;
		Deferred rollout;

		public void Clear ()
		{
			fullText = string.Empty;
			Text.text = string.Empty;
			FinishPending();
		}

		public IPromise Populate (DialogMarkupText markup)
		{
			FinishPending();
			fullText = markup.Text ?? string.Empty;
			shownCharacters = 0f;
			shownLength = 0;
			Text.text = string.Empty;
			rollout = new Deferred();
			var promise = rollout;
			if (fullText.Length == 0)
				FinishRollout();
			return promise;
		}

		public void PopulateInstantly (DialogMarkupText markup)
		{
			FinishPending();
			fullText = markup.Text ?? string.Empty;
			Text.text = fullText;
		}

		public void FinishRollout ()
		{
			if (rollout == null)
				return;
			Text.text = fullText;
			FinishPending();
		}

		void Update ()
		{
			if (rollout == null)
				return;
			shownCharacters += CharactersPerSecond * Time.unscaledDeltaTime;
			while (shownLength < fullText.Length && shownCharacters >= 1f)
			{
				if (fullText[shownLength] == '<')
				{
					int close = fullText.IndexOf('>', shownLength);
					if (close >= 0)
					{
						shownLength = close + 1;
						continue;
					}
				}
				shownLength++;
				shownCharacters -= 1f;
			}
			Text.text = fullText.Substring(0, shownLength);
			if (shownLength >= fullText.Length)
				FinishRollout();
		}

		void FinishPending ()
		{
			var pending = rollout;
			rollout = null;
			if (pending != null)
				pending.Resolve();
		}
	}
}
