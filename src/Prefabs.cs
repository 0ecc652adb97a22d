/*
 * Builds the prefabs and the material that the scripts load through Resources.Load, once, and
 * registers them under the names the scripts use. The host calls Register at start-up. Art is a
 * blank placeholder: models are empty objects with a plain material.
 */
using UnityEngine;
using UnityEngine.UI;

public static class Prefabs
{
    public static void Register()
    {
        Resources.Register("Mat/HitMat", new Material());

        for (int i = 1; i <= 4; i++)
        {
            Resources.Register("BulletLv" + i, MakeBullet("PlayerBullet", Bullet.BulletType.PlayerBullet, 60, 1.5f, 15 + 15 * i, 1));
        }
        GameObject laser = MakeBullet("PlayerBullet", Bullet.BulletType.PlayerBullet2, 40, 5, 100, 1);
        laser.GetComponent<Bullet>().RotSpeed = 300;
        Resources.Register("Bullet3", laser);
        GameObject bomb = MakeBullet("Untagged", Bullet.BulletType.PlayerBullet, 30, 3, 0, 0);
        bomb.AddComponent<Bomb>();
        Resources.Register("PlayerBomb", bomb);
        Resources.Register("EnemyBullet1", MakeBullet("EnemyBullet", Bullet.BulletType.EnemyBullet, 20, 6, 10, 1));
        Resources.Register("EnemyBullet2", MakeBullet("EnemyBullet", Bullet.BulletType.EnemyBullet, 15, 5, 20, 2));

        Resources.Register("Enemy1", MakeEnemy(Enemy.EnemyType.Enemy1, 60, 100, 1, 1));
        Resources.Register("Enemy2", MakeEnemy(Enemy.EnemyType.Enemy2, 100, 200, 1, 1, 5));
        Resources.Register("Enemy3", MakeEnemy(Enemy.EnemyType.Enemy3, 80, 150, 1.5f, 1));
        Resources.Register("Enemy4", MakeEnemy(Enemy.EnemyType.Enemy4, 120, 250, 2, 1));
        Resources.Register("Boss1", MakeEnemy(Enemy.EnemyType.Boss1, 5000, 5000, 2, 4, 10));
        Resources.Register("Boss2", MakeEnemy(Enemy.EnemyType.Boss2, 10000, 10000, 2, 4, 10));
        for (int i = 1; i <= 3; i++)
        {
            GameObject meteor = MakeEnemy(Enemy.EnemyType.Meteor, 20 + 20 * i, 30 + 20 * i, 0, 1);
            meteor.tag = "EnemyBullet";
            Bullet rock = meteor.AddComponent<Bullet>();
            rock.Type = Bullet.BulletType.Meteor;
            rock.PuDeltime = 5;
            rock.Damage = 10 + 5 * i;
            Resources.Register("Meteor" + i, meteor);
        }

        string[] items = { "ATKUP", "Invincibility", "Durability", "Fuel", "Score" };
        for (int i = 0; i < items.Length; i++)
        {
            GameObject item = Make(items[i], null);
            item.tag = "Item";
            item.AddComponent<Item>().type = (Item.ItemType)i;
            item.AddComponent<BoxCollider>().size = new Vector3(3, 2, 3);
            Resources.Register(items[i], item);
        }

        GameObject message = Make("Message", null);
        message.AddComponent<RectTransform>();
        message.AddComponent<Message>();
        Make("Panel", message.transform).AddComponent<Image>();
        Make("MessageText", message.transform).AddComponent<Text>();
        Resources.Register("Message", message);

        string[] effects = { "Explosion", "Explosion1", "ExplosionSound", "cannon_01", "heal", "laser", "GetItemSound", "HitSound", "LoseSound", "VictorySound", "typing" };
        float[] lifetimes = { 1, 1.5f, 2, 1, 1, 0.5f, 1, 1, 3, 3, 0.2f };
        for (int i = 0; i < effects.Length; i++)
        {
            GameObject effect = Make(effects[i], null);
            effect.AddComponent<OnRemove>().DelTime = lifetimes[i];
            Resources.Register(effects[i], effect);
        }
    }

    /// <summary>
    /// A new object under parent (none for a root), placed at localPosition.
    /// </summary>
    public static GameObject Make(string name, Transform parent, Vector3 localPosition = default(Vector3))
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    /// <summary>
    /// A box of size x 2 x size that meets the objects without a Rigidbody when body is set.
    /// </summary>
    public static BoxCollider AddBox(GameObject go, float size, bool body)
    {
        if (body)
            go.AddComponent<Rigidbody>();
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(size, 2, size);
        return box;
    }

    // Player bullets carry a Rigidbody to meet enemies; a size of 0 leaves the collider out.
    static GameObject MakeBullet(string tag, Bullet.BulletType type, float speed, float life, int damage, float size)
    {
        GameObject go = Make(tag, null);
        go.tag = tag;
        Bullet bullet = go.AddComponent<Bullet>();
        bullet.Type = type;
        bullet.speed = speed;
        bullet.PuDeltime = life;
        bullet.Damage = damage;
        Make("Model", go.transform);
        if (size > 0)
            AddBox(go, size, tag == "PlayerBullet");
        return go;
    }

    // Children: 0 the model with one mesh (a boss: four), 1 Bulletpos, 2 the target marker, and for
    // a boss 3 the second Bulletpos. A moving enemy carries a disabled AutoMove at moveSpeed.
    static GameObject MakeEnemy(Enemy.EnemyType type, int hp, int score, float cool, int meshes, float moveSpeed = 0)
    {
        bool boss = meshes == 4;
        GameObject go = Make(type.ToString(), null);
        go.tag = "Enemy";
        Enemy enemy = go.AddComponent<Enemy>();
        enemy.Etype = type;
        enemy.Hp = hp;
        enemy.Score = score;
        enemy.AttackCoolAdd = cool;
        AddBox(go, boss ? 12 : 4, false);
        GameObject model = Make("Model", go.transform);
        Material blank = new Material();
        for (int i = 0; i < meshes; i++)
        {
            Make("Mesh", model.transform).AddComponent<MeshRenderer>().material = blank;
        }
        enemy.Bulletpos = enemy.Bulletposs[0] = MakeMuzzle(go, boss ? -4 : 0);
        GameObject target = Make("Target", go.transform);
        Targeting targeting = target.AddComponent<Targeting>();
        targeting.speed = 180;
        targeting.size = 1;
        targeting.x = 90;
        target.SetActive(false);
        if (boss)
            enemy.Bulletposs[1] = MakeMuzzle(go, 4);
        if (moveSpeed > 0)
        {
            AutoMove move = go.AddComponent<AutoMove>();
            move.speed = moveSpeed;
            move.enabled = false;
        }
        return go;
    }

    static Transform MakeMuzzle(GameObject enemy, float x)
    {
        Transform muzzle = Make("Bulletpos", enemy.transform, new Vector3(x, 0, -3)).transform;
        muzzle.localEulerAngles = new Vector3(0, 180, 0);
        return muzzle;
    }
}
