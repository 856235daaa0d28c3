using UnityEngine;

/// <summary>
/// Anything that MessageDispatcher can hand a telegram to.
/// </summary>
public interface IMessageable {
	void OnMessage(MessageDispatcher.Telegram telegram);
}
