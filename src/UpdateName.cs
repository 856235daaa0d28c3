/*
 * Only on the locally controlled player, renames the GameObject every five seconds: HostPlayer
 * while the messenger reports host, otherwise Player plus the Photon player ID.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UpdateName : VariableExtension {
   bool isLocalInstance;
   SendEnvironmentInfo sendEnvironmentInfo;
   /// <summary>
   /// Awake runs before Start, so the messenger reference is ready when the coroutine first reads
   /// it.
   /// </summary>
   void Awake() {
      sendEnvironmentInfo = GameObject.Find("GameMessenger").GetComponent<SendEnvironmentInfo>();
   }
   void Start()
   {
      isLocalInstance = GetComponent<PlayerScript>().isControllable;
      if(isLocalInstance) StartCoroutine(UpdateMyName());
   }

   IEnumerator UpdateMyName() {
      while(_continue) {
         if(sendEnvironmentInfo.isHost){
            gameObject.name = "HostPlayer";
         } else {
            gameObject.name = $"Player{PhotonNetwork.player.ID}";
         }

         // The host flag is re-read on each pass, so the name catches up with a host change within
         // five seconds.
         yield return new WaitForSeconds(5);
      }
   }

}
