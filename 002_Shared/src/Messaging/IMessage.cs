namespace Shared.Messaging {
    /// <summary>
    /// Маркер сетевого сообщения. Реализуется структурами с
    /// StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode), см. Packer
    /// </summary>
    public interface IMessage {
    }
}
