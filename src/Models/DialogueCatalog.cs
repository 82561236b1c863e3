/*
 * Maps dialogue.xml into categories of questions, where each question carries its text as an
 * attribute and any number of possible replies.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace BCJusticeFramework.Models
{
    [XmlRoot("BCJFDialogue")]
    public class DialogueCatalog
    {
        [XmlElement("Category")]
        public List<DialogueCategory> Categories = new List<DialogueCategory>();
    }

    public class DialogueCategory
    {
        [XmlAttribute("name")]
        public string Name;

        [XmlElement("Question")]
        public List<DialogueQuestion> Questions = new List<DialogueQuestion>();
    }

    public class DialogueQuestion
    {
        [XmlAttribute("text")]
        public string Text;

        /// <summary>
        /// Each Response element becomes one string, in document order; a question with none has an
        /// empty list.
        /// </summary>
        [XmlElement("Response")]
        public List<string> Responses = new List<string>();
    }
}
