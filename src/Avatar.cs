/*
 * Renders one player's gamer avatar into an off-screen 320×512 texture that other code can draw as
 * a 2D sprite. Initialize sets up fixed world, view and projection matrices, loads the gamer's
 * avatar or a random one, registers the animation clips and creates the render target, and it must
 * run before Update or Draw. Update passes the matrices to the renderer each frame, advances the
 * current clip and switches to a random idle clip when that clip ends. WinAnimation and
 * FailAnimation switch clips on demand, and Draw poses the avatar with the current clip and leaves
 * the picture in avatarTexture.
 */
using System;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;

namespace HolidayTrivia
{
    public class Avatar
    {
        /// <summary>
        /// Set once in Initialize: turns the avatar 180 degrees about Y and places it at worldPos.
        /// </summary>
        private Matrix world;
        private Matrix view;
        /// <summary>
        /// Uses an aspect of 320/512 = 0.625, matching the render target's size, so the two must be
        /// changed together or the avatar will look stretched.
        /// </summary>
        private Matrix projection;
        public AvatarDescription avatarDescription;
        public AvatarRenderer avatarRenderer;
        /// <summary>
        /// Key into avatarAnimations for the clip that Update advances and Draw poses, so every
        /// value it takes must be registered there.
        /// </summary>
        private AvatarAnimationPreset currentAnimation;
        private Vector3 worldPos;
        private RenderTarget2D renderTarget;
        public Texture2D avatarTexture;
        
        /// <summary>
        /// One AvatarAnimation per preset, each keeping its own playback position, filled in
        /// Initialize.
        /// </summary>
        private Dictionary<AvatarAnimationPreset, AvatarAnimation> avatarAnimations =
                new Dictionary<AvatarAnimationPreset, AvatarAnimation>();

        /// <summary>
        /// Degrees the scene is tilted about X before the look-at transform.
        /// </summary>
        private const float CameraDefaultArc = 25.0f;
        private const float CameraDefaultRotation = 0.0f;
        /// <summary>
        /// The camera's Z distance from the origin, where the avatar stands.
        /// </summary>
        private const float CameraDefaultDistance = 3f;

        public Avatar()
        {
        }

        public void Initialize(SignedInGamer gamer)
        {
            worldPos = new Vector3(0, 0, 0);
            // ROTATION SHOULD NOT BE CHANGED
            //
            // A rotation by 180 degrees (Math.PI) makes the avatar
            // face the camera, as it is drawn facing away from the
            // camera by default (to make it easy to draw it to a 2D space)
            world = Matrix.CreateRotationY((float)Math.PI);
            // Writing Translation directly keeps the rotation and only places the avatar, which
            // stays at (0,0,0) while worldPos is the origin.
            world.Translation = worldPos;

            // Camera position
            projection = Matrix.CreatePerspectiveFieldOfView(
                MathHelper.PiOver4, 320.0f / 512.0f, 0.01f, 200.0f);

            // Eye at (0, 0, 3) looking at (0, 1, 0), so the camera aims slightly upward, at a
            // point one unit above the origin.
            Matrix viewTranslation = Matrix.CreateLookAt(
                    new Vector3(worldPos.X, 0, CameraDefaultDistance),
                    new Vector3(0, 1, 0),
                    Vector3.Up);

            // The matrices apply left to right: the scene turns 0 degrees about Y, then 25 degrees
            // about X, then goes through the look-at transform, which tilts the avatar relative to
            // the camera.
            view = Matrix.CreateRotationY(MathHelper.ToRadians(CameraDefaultRotation)) *
                Matrix.CreateRotationX(MathHelper.ToRadians(CameraDefaultArc)) * viewTranslation;

            // Load the player's avatar (if possible)
            if (gamer.Avatar.Height != 0)
            {
                // A Height of 0 is taken to mean the gamer has no usable avatar; otherwise the
                // description is rebuilt from the gamer's own description data.
                avatarDescription = new AvatarDescription(gamer.Avatar.Description);
            }
            else
            {
                // Fallback so that players without an avatar still get one.
                avatarDescription = AvatarDescription.CreateRandom();
            }

            // The renderer does not load at once, which is why Update checks IsLoaded before
            // advancing clips.
            avatarRenderer = new AvatarRenderer(avatarDescription);

            // Every preset that currentAnimation can take must be added here, because the
            // dictionary lookups throw KeyNotFoundException for a missing key.
            avatarAnimations.Add(AvatarAnimationPreset.Celebrate, new AvatarAnimation(AvatarAnimationPreset.Celebrate));
            avatarAnimations.Add(AvatarAnimationPreset.MaleCry, new AvatarAnimation(AvatarAnimationPreset.MaleCry));
            avatarAnimations.Add(AvatarAnimationPreset.FemaleCry, new AvatarAnimation(AvatarAnimationPreset.FemaleCry));
            avatarAnimations.Add(AvatarAnimationPreset.Stand0, new AvatarAnimation(AvatarAnimationPreset.Stand0));
            avatarAnimations.Add(AvatarAnimationPreset.Stand1, new AvatarAnimation(AvatarAnimationPreset.Stand1));
            avatarAnimations.Add(AvatarAnimationPreset.Stand2, new AvatarAnimation(AvatarAnimationPreset.Stand2));
            avatarAnimations.Add(AvatarAnimationPreset.Stand3, new AvatarAnimation(AvatarAnimationPreset.Stand3));
            avatarAnimations.Add(AvatarAnimationPreset.Stand4, new AvatarAnimation(AvatarAnimationPreset.Stand4));
            avatarAnimations.Add(AvatarAnimationPreset.Stand5, new AvatarAnimation(AvatarAnimationPreset.Stand5));
            avatarAnimations.Add(AvatarAnimationPreset.Stand6, new AvatarAnimation(AvatarAnimationPreset.Stand6));
            avatarAnimations.Add(AvatarAnimationPreset.Stand7, new AvatarAnimation(AvatarAnimationPreset.Stand7));

            // At this call currentAnimation still holds the enum's default value, which
            // ChooseRandomIdleAnimation looks up first, so this call must come after the clips are
            // added.
            ChooseRandomIdleAnimation(new Random());

            // Has a 24-bit depth buffer so that the 3D avatar draws with correct occlusion; its
            // size matches the projection's aspect ratio.
            renderTarget = new RenderTarget2D(HolidayGame.Instance.GraphicsDevice, 320, 512,
                false, HolidayGame.Instance.GraphicsDevice.PresentationParameters.BackBufferFormat,
                DepthFormat.Depth24, 0, RenderTargetUsage.DiscardContents);
        }

        public void Update(GameTime gameTime)
        {
            avatarRenderer.World = world;
            avatarRenderer.View = view;
            avatarRenderer.Projection = projection;

            if (avatarRenderer.IsLoaded)
            {
                // Clips advance only once the renderer has loaded. The false argument stops the
                // clip at its Length instead of looping.
                avatarAnimations[currentAnimation].Update(gameTime.ElapsedGameTime, false);
            }

            // Because clips do not loop, reaching Length marks the end and hands control back to a
            // random idle clip. This also ends the Celebrate and cry clips started by WinAnimation
            // or FailAnimation.
            if (avatarAnimations[currentAnimation].CurrentPosition == avatarAnimations[currentAnimation].Length)
            {
                ChooseRandomIdleAnimation(HolidayGame.Instance.random);
            }
        }

        /// <summary>
        /// Rewinds the outgoing clip by moving its position to TimeSpan.MinValue, then casts
        /// rand.Next(8), a value from 0 to 7, to a preset, which must be a key in avatarAnimations.
        /// </summary>
        public void ChooseRandomIdleAnimation(Random rand)
        {
            avatarAnimations[currentAnimation].CurrentPosition = TimeSpan.MinValue;
            currentAnimation = (AvatarAnimationPreset)rand.Next(8);
        }

        /// <summary>
        /// Rewinds the outgoing clip and then Celebrate itself, so Celebrate plays from its start
        /// even if it ran before; Update returns to an idle clip when it ends.
        /// </summary>
        public void WinAnimation()
        {
            avatarAnimations[currentAnimation].CurrentPosition = TimeSpan.MinValue;
            currentAnimation = AvatarAnimationPreset.Celebrate;
            avatarAnimations[currentAnimation].CurrentPosition = TimeSpan.MinValue;
        }

        /// <summary>
        /// Same as WinAnimation but always uses FemaleCry.
        /// </summary>
        public void FailAnimation()
        {
            avatarAnimations[currentAnimation].CurrentPosition = TimeSpan.MinValue;
            currentAnimation = AvatarAnimationPreset.FemaleCry;
            avatarAnimations[currentAnimation].CurrentPosition = TimeSpan.MinValue;
        }

        /// <summary>
        /// Draws each time it is called; it switches the device to the render target and then back
        /// to the back buffer. avatarTexture ends up referring to the render target itself, so its
        /// contents change on every call.
        /// </summary>
        public void Draw()
        {
            // Get bone transforms from the avatar animation
            var boneTransforms = new List<Matrix>(AvatarRenderer.BoneCount);
            // Fills the list with BoneCount identity entries so that the loop below can write to
            // it by index.
            for (var i = 0; i < AvatarRenderer.BoneCount; i++)
            {
                boneTransforms.Add(Matrix.Identity);
            }
            for (var i = 0; i < boneTransforms.Count; i++)
            {
                // Copies the current clip's pose; the loop runs BoneCount times, so the clip must
                // supply at least that many transforms.
                boneTransforms[i] = avatarAnimations[currentAnimation].BoneTransforms[i];
            }

            // Draw into the render target
            HolidayGame.Instance.GraphicsDevice.SetRenderTarget(renderTarget);

            // Clear the background to completely transparent
            HolidayGame.Instance.GraphicsDevice.Clear(Color.Transparent);

            // Draw the avatar
            avatarRenderer.Draw(boneTransforms, avatarAnimations[currentAnimation].Expression);

            // Transition back to the screen
            HolidayGame.Instance.GraphicsDevice.SetRenderTarget(null);

            // Convert the render target into a Texture2D
            avatarTexture = renderTarget;

        }
    }
}
