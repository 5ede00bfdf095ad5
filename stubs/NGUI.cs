// Stand-in for the NGUI widgets the scripts use: each only holds its value, as nothing is drawn here.
using UnityEngine;

public class UILabel : MonoBehaviour { public string text; }
public class UISprite : MonoBehaviour { public string spriteName; }
public class UITexture : MonoBehaviour { public Texture mainTexture; }
public class TweenPosition : MonoBehaviour { }
