/*
 * Pairs an IImage with a rectangle. The rectangle starts empty at the origin.
 */
using System.Drawing;

namespace ScAPI
{
    public class Frame
    {
        public IImage image;
        public Rectangle rect = new Rectangle(0,0,0,0);
    }
}
