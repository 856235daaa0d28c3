/*
 * Loads the writing TextAsset from Resources and deserializes its XML, whose root element is named
 * writing and holds five lists of strings. It then copies those lists into public arrays that
 * DropMessage reads. It hands itself to the DropMessage on EnvObjCamHolder, so messages can only
 * be built after this Start has run. On Android nothing is loaded and the arrays keep their
 * inspector values.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

public class XmlImport : MonoBehaviour {

  [XmlRoot ("writing")]
  // defines container which holds many arrays of strings
  public class WritingContainter {
    /// <summary>
    /// XmlArray names the wrapper element and XmlArrayItem names each child. For example, sentences
    /// holds one sentence element per string.
    /// </summary>
    [XmlArray ("sentences")]
    [XmlArrayItem ("sentence")]
    public List<string> sentences = new List<string> ();

    [XmlArray ("fragmentAs")]
    [XmlArrayItem ("fragmentA")]
    public List<string> fragmentAs = new List<string> ();

    [XmlArray ("fragmentBs")]
    [XmlArrayItem ("fragmentB")]
    public List<string> fragmentBs = new List<string> ();

    [XmlArray ("beginnings")]
    [XmlArrayItem ("beginning")]
    public List<string> beginnings = new List<string> ();

    [XmlArray ("listings")]
    [XmlArrayItem ("listing")]
    public List<string> listings = new List<string> ();

  }

  public string[] sentenceArray;
  public string[] fragmentAArray;
  public string[] fragmentBArray;
  public string[] beginningArray;
  public string[] listingArray;

  void Start () {
    if (Application.platform == RuntimePlatform.Android) {
      return;
    }

    XmlSerializer serializer = new XmlSerializer (typeof (WritingContainter));
    // writing.xml sits in a Resources folder, so a build packs it and Resources finds it there.
    var container = serializer.Deserialize (new StringReader (Resources.Load<TextAsset> ("writing").text)) as WritingContainter;

    // A list whose element is absent from the XML keeps its empty starting value, so its array
    // ends up empty.
    sentenceArray = container.sentences.ToArray ();
    fragmentAArray = container.fragmentAs.ToArray ();
    fragmentBArray = container.fragmentBs.ToArray ();
    beginningArray = container.beginnings.ToArray ();
    listingArray = container.listings.ToArray ();


    // Finds the holder by name, so EnvObjCamHolder must exist with a DropMessage on it.
    GameObject.Find ("EnvObjCamHolder").GetComponent<DropMessage> ().xmlImport = this;

  }
}
