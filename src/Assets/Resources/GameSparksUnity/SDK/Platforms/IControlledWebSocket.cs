/*
 * Extends the GameSparks web socket interface with a socket id, methods that trigger each socket
 * event, and a boolean Update.
 */
namespace GameSparks.Platforms {
	public interface IControlledWebSocket : IGameSparksWebSocket {
		int SocketId { get; }
		void TriggerOnClose();
		void TriggerOnOpen();
		void TriggerOnError(string message);
		void TriggerOnMessage(string message);
		bool Update();
	}
}
