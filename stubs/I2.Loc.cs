// Replacement for I2 Localization (I2.Loc): reads the game's terms from Localization.tsv, which
// ships with the game's scripts, and gives them in the current language.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace I2.Loc {
	public static class LocalizationManager {
		static readonly string[] languages;
		static readonly Dictionary<string, string[]> terms = new Dictionary<string, string[]>();

		public static string CurrentLanguage { get; set; }

		static LocalizationManager() {
			string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Localization.tsv"));
			languages = lines[0].Split('\t').Skip(1).ToArray();
			foreach (string line in lines.Skip(1)) {
				string[] cells = line.Split('\t');
				terms[cells[0]] = cells.Skip(1).ToArray();
			}
			CurrentLanguage = languages[0];
		}

		// With allowDiscardingRegion, "Chinese" matches "Chinese (Simplified)" and the reverse.
		public static bool HasLanguage(string language, bool allowDiscardingRegion) {
			return Find(language, allowDiscardingRegion) >= 0;
		}

		static int Find(string language, bool allowDiscardingRegion) {
			int index = Array.IndexOf(languages, language);
			if (index < 0 && allowDiscardingRegion) {
				index = Array.FindIndex(languages, l => l.Split(" (")[0] == language.Split(" (")[0]);
			}
			return index;
		}

		// A term in the current language, else in the first; an unknown term stays as it is.
		internal static string Translate(string term) {
			if (!terms.TryGetValue(term, out string[] texts)) {
				return term;
			}
			return texts[Math.Max(Find(CurrentLanguage, true), 0)];
		}
	}

	public static class ScriptLocalization {
		public static string Get(string term) {
			return LocalizationManager.Translate(term);
		}
	}
}
