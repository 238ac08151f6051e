/*
 * Holds one queued message box request, defaulting to an OK box with empty texts and no callback.
 */
using System;

public class MessageBoxItem
{
	public Action<MessageBoxBehaviour.MSGBOX_RESULT> onComplete;

	public MessageBoxBehaviour.MSGBOX_TYPE msgBoxType = MessageBoxBehaviour.MSGBOX_TYPE.OK;

	public string message = string.Empty;

	public string buttonOkConfirm = string.Empty;

	public string buttonCancel = string.Empty;

	public string textInput = string.Empty;
}
