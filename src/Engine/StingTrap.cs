/*
 * A single-use trap that, when touched, takes Damage (25 by default) from the character's health
 * and plays a sting sound. It then plays its five-frame animation and is removed from the world's
 * traps when the animation finishes.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace LD27.Engine
{
    public class StingTrap:Trap
    {
        private float _damage = 25f;

        private SoundEffect _soundEffect;

        protected override void RaiseTrap(GameWorld world)
        {
            // GameWorld is the world Trap.Init stored, the same object as the world argument.
            this.GameWorld.CharacterNode.Character.Health -= _damage;
            _soundEffect.Play();
        }

        public float Damage
        {
            get { return _damage; }
            set { _damage = value; }
        }

        protected override bool SupportMultiRaise()
        {
            return false;
        }

        public override void Init(GameWorld world)
        {
            base.Init(world);
            
            Texture = world.Game.Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("StingTrap");
            _soundEffect = world.Game.Content.Load<SoundEffect>("Audio/sting");

            Height = 64;
            Width = 64;
            Rows = 1;
            Columns = 5;
            Playing = false;
            AnimationSpeed = 0.1f;
        }

        public override void Draw(GameTime gameTime, EntityNode node)
        {
            base.Draw(gameTime, node);
        }
    }
}
