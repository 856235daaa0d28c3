/*
 * Writes one randomly composed message to newMessage.txt in the working directory, built from
 * string arrays that XmlImport fills and hands over in its Start. Each call picks one of three
 * forms with equal odds: a whole sentence, an A fragment joined to a B fragment, or a beginning
 * followed by one to three list items. Each array it reads must be non-empty. On Android it does
 * nothing, and XmlImport skips loading there too.
 */
using System.IO;
using UnityEngine;

public class DropMessage : MonoBehaviour {
  public XmlImport xmlImport;

  public void DropMyMessage () {
    if (Application.platform == RuntimePlatform.Android) {
      return;
    }

    // Integer Random.Range leaves out the upper bound, so this is 0, 1 or 2.
    int randomTypeOfOutput = Random.Range (0, 3);

    if (randomTypeOfOutput == 0) {
      Debug.Log ("Saving a full sentence...");
      int randomSelection = Random.Range (0, xmlImport.sentenceArray.Length);
      // WriteAllText replaces the file, so only the latest message is kept.
      File.WriteAllText ("newMessage.txt", xmlImport.sentenceArray[randomSelection]);
    }

    if (randomTypeOfOutput == 1) {
      Debug.Log ("Saving a sentence made of combined fragments");
      int randomFragmentA = Random.Range (0, xmlImport.fragmentAArray.Length);
      int randomFragmentB = Random.Range (0, xmlImport.fragmentBArray.Length);
      // The fragments are joined with no separator, so any space between them must be in the XML
      // text.
      string combinedFragments = xmlImport.fragmentAArray[randomFragmentA] + xmlImport.fragmentBArray[randomFragmentB];
      File.WriteAllText ("newMessage.txt", combinedFragments);
    }

    if (randomTypeOfOutput == 2) {
      Debug.Log ("Saving a sentence made up of lists");

      int randomBeginning = Random.Range (0, xmlImport.beginningArray.Length);

      int randomObjectOne = Random.Range (0, xmlImport.listingArray.Length);
      string finalStringToWrite = xmlImport.beginningArray[randomBeginning] + xmlImport.listingArray[randomObjectOne];

      int randomObjectTwo = Random.Range (0, xmlImport.listingArray.Length);
      if (randomObjectTwo != randomObjectOne) {
        finalStringToWrite = finalStringToWrite + ", " + xmlImport.listingArray[randomObjectTwo];
      }

      int randomObjectThree = Random.Range (0, xmlImport.listingArray.Length);
      if (randomObjectThree != randomObjectOne & randomObjectThree != randomObjectTwo) {
        finalStringToWrite = finalStringToWrite + ", " + xmlImport.listingArray[randomObjectThree];
      }

      finalStringToWrite = finalStringToWrite + ".";

      File.WriteAllText ("newMessage.txt", finalStringToWrite);
    }

    if (randomTypeOfOutput == 3) {
      Debug.Log ("Oops! No writing type chosen.");
    }

  }

}
