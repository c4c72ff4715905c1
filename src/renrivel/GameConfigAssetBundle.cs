/*
 * One asset bundle's entry in a version list: name, hash, and whether it ships in the streaming
 * path. Read from a text line "name,hash,flag" (flag true: StreamPath) or from the local binary
 * version file, and written back to it.
 */
using System.IO;

namespace renrivel
{
    public delegate void LoadingOperationFinish(NBAssetBundleLoadOperation operation);

    public enum ASSET_BUNDLE_TYPE
    {
        Asset,
        StreamPath,
    }

    public class GameConfigAssetBundle
    {
        public string name;
        public string hash;
        public ASSET_BUNDLE_TYPE type;

        public GameConfigAssetBundle(string line)
        {
            string[] values = line.Split(',');
            name = values[0].Trim();
            hash = values.Length > 1 ? values[1].Trim() : string.Empty;
            bool isStreamPath = false;
            if (values.Length > 2)
            {
                bool.TryParse(values[2].Trim(), out isStreamPath);
            }
            type = isStreamPath ? ASSET_BUNDLE_TYPE.StreamPath : ASSET_BUNDLE_TYPE.Asset;
        }

        public GameConfigAssetBundle(BinaryReader br)
        {
            name = br.ReadString();
            hash = br.ReadString();
            type = (ASSET_BUNDLE_TYPE)br.ReadInt32();
        }

        public void WriteTo(BinaryWriter bw)
        {
            bw.Write(name);
            bw.Write(hash);
            bw.Write((int)type);
        }

        public void CopyFrom(GameConfigAssetBundle config)
        {
            name = config.name;
            hash = config.hash;
            type = config.type;
        }

        /// <summary>
        /// 本地目录下的文件
        /// </summary>
        public string PathInLocalDisk
        {
            get { return Path.Combine(NBAssetBundleManager.LOCAL_FILE_PATH, name); }
        }

        public override string ToString()
        {
            return name + "," + hash + "," + type;
        }
    }
}
