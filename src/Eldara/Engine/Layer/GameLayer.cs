/*
 * Supplies three fixed integer layer masks through one shared instance, each assigned on first
 * read and cached in its field from then on.
 */
using Eldara.Service.Core;
using UnityEngine;

namespace Eldara.Engine.Layer
{
	/// <summary>
	/// Game layer.
	/// </summary>
	public class GameLayer : Singleton<GameLayer>
	{
		private int layerMask;
		private int layerGround;
		private int layerStandable;


        /// <summary>
        /// 获取 层.
        /// </summary>
		public int LayerMask
		{
			get
			{
				// Zero serves as the unset marker, so the constant is stored on the first read and
				// returned directly afterwards.
				if(layerMask  ==0)
				{
                    layerMask = 12544;
				}
				return layerMask;
			}
		}

		public int Ground
		{
			get
			{
				if(layerGround  ==0)
				{
                    layerGround = 79876;
				}
				return layerGround;
			}
		}

		public int Standable
		{
			get
			{
				if(layerStandable  ==0)
				{
                    layerStandable = 65536;
				}
				return layerStandable;
			}
		}


	}
}
