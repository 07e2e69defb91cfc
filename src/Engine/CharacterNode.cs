using Microsoft.Xna.Framework.Graphics;

namespace LD27.Engine
{
    /// <summary>
    /// The node that holds the level's character.
    /// </summary>
    public class CharacterNode : EntityNode
    {
        public Character Character { get; private set; }

        public CharacterNode(GraphicsDevice graphicsDevice, Character character) : base(graphicsDevice)
        {
            Character = character;
            AddEntity(character);
        }
    }
}
