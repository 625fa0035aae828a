/*
 * A view that fills its parent, passes incoming images to a caller-supplied delegate on the
 * control's thread, and reads the rendered frame back under the producer lock.
 */
using Core.Utils.OpenGL;
using Core.Utils.Types;
using ObneNex.Interfaces;
using OpenTK.Graphics.OpenGL;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;


namespace Core.Views.BaseViews
{
    public delegate void SetImagesDelegate(List<Pair<int, LordeTec>> images);

    public class BaseView : AbstractGLControl
    {
        public BaseView(System.Drawing.Size size, IGLInitializer glInitializer) : base(size, glInitializer)
        {
            Dock = System.Windows.Forms.DockStyle.Fill;
            AutoSize = true;
        }

        public BaseView(IGLInitializer glInitializer) : base(glInitializer)
        {
            Dock = System.Windows.Forms.DockStyle.Fill;
            AutoSize = true;
        }

        public new System.Drawing.Size MaxRenderSize
        {
            get
            {
                return base.MaxRenderSize;
            }
        }

        // Invokes on the graphics thread to add new images from BaseControlView to the queue!
        public void NewImage(int camID, LordeTec lordeTec, SetImagesDelegate func)
        {
            // A null image is ignored, and the delegate is not called.
            if (lordeTec != null)
            {
                List<Pair<int, LordeTec>> images =
                  new List<Pair<int, LordeTec>>();
                Pair<int, LordeTec> pair = new Pair<int, LordeTec>();
                pair.first = camID;
                pair.second = lordeTec;
                images.Add(pair);
                SetImagesDelegate imageDelegate =
                    new SetImagesDelegate(func);
                // Invoke blocks until the delegate has run on the thread that owns the control.
                this.Invoke(imageDelegate, images);
            }
        }

        public void NewImages(List<Pair<int, LordeTec>> images, SetImagesDelegate func)
        {
            // An empty list is skipped; a null list throws.
            if (images.Count < 1)
            {
                return;
            }

            SetImagesDelegate imageDelegate =
                new SetImagesDelegate(func);
            this.Invoke(imageDelegate, images);
        }

        public LordeTec GetScreenBuffer()
        {


            LordeTec image = null;
            // ReleaseProducer runs whether or not the lock succeeded, because LockProducer enters
            // the monitor either way. The result stays null when there is no context.
            if (LockProducer()) 
            {
                image = OpenGLUtils.CaptureScreen(this.Width, this.Height);
            }
            ReleaseProducer();
            return image;
        }

        public void GetScreenBuffer(LordeTec bufferToFill)
        {
            
            // Fills the caller's buffer in place and leaves it untouched when the lock fails.
            if (LockProducer())
            {
                OpenGLUtils.CaptureScreen(bufferToFill);
            }
            ReleaseProducer();
        }
    }
}
