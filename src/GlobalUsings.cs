// Anims is Tether.Anim under the name most scripts use.
global using Anims = Tether.Anim;
