/*
 * Shows an officer question as a subtitle and, after about 1.8 seconds, a randomly chosen subject
 * answer, then logs the pair. AskRandom picks a random question from the named catalog category,
 * falling back to the first category when the name matches none. An empty catalog, an empty
 * category or dialogue switched off shows nothing.
 */
using System.Linq;
using Rage;
using BCJusticeFramework.Core;
using BCJusticeFramework.Models;
using BCJusticeFramework.Services;

namespace BCJusticeFramework.Systems
{
    public sealed class DialogueSystem
    {
        private readonly BCJFSettings _settings;
        private readonly BCJFLogger _log;
        private readonly XmlCatalogService _catalogs;

        public DialogueSystem(BCJFSettings settings, BCJFLogger log, XmlCatalogService catalogs)
        {
            _settings = settings;
            _log = log;
            _catalogs = catalogs;
        }

        public void AskRandom(string categoryName)
        {
            if (!_settings.Systems.EnableDialogue) return;
            var cat = _catalogs.Dialogue.Categories.FirstOrDefault(c => c.Name == categoryName) ?? _catalogs.Dialogue.Categories.FirstOrDefault();
            if (cat == null || cat.Questions.Count == 0) return;
            Ask(cat.Questions[RandomUtil.Next(0, cat.Questions.Count)]);
        }

        public void Ask(DialogueQuestion question)
        {
            if (question == null) return;
            Game.DisplaySubtitle("~b~Officer:~s~ " + question.Text, 4500);
            if (question.Responses != null && question.Responses.Count > 0)
            {
                // The answer runs on its own fiber, so the 1800 ms sleep does not hold up the
                // caller. It replaces the 4500 ms question subtitle while that would still be
                // showing. A question with no responses shows only the officer's line.
                GameFiber.StartNew(() =>
                {
                    GameFiber.Sleep(1800);
                    string answer = question.Responses[RandomUtil.Next(0, question.Responses.Count)];
                    Game.DisplaySubtitle("~y~Subject:~s~ " + answer, 4500);
                    _log.Info("DIALOGUE: Q=" + question.Text + " | A=" + answer);
                });
            }
        }
    }
}
